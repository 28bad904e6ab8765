namespace Ozeki {

	/// <summary>
	/// Common string helpers, used to cut parsed text piece by piece.
	/// </summary>
	public static class OzCommonStrings {

		/// <summary>
		/// Returns the first count characters of the text and leaves the rest in the text.
		/// </summary>
		/// <param name="text">The text to cut; holds what follows the returned part.</param>
		/// <param name="count">The number of characters to cut off.</param>
		/// <returns>The first count characters.</returns>
		public static string ChopFront(ref string text, int count) {
			string head = text.Substring(0, count);
			text = text.Substring(count);
			return head;
		}

		/// <summary>
		/// Returns the part of the text before the first separator and leaves what follows the separator in the text.
		/// Where the text holds no separator, returns all of it and leaves the text empty.
		/// </summary>
		/// <param name="separator">The separator character.</param>
		/// <param name="text">The text to cut; holds what follows the separator.</param>
		/// <returns>The part before the separator.</returns>
		public static string Splithead(char separator, ref string text) {
			return Splithead(separator.ToString(), ref text);
		}

		/// <summary>
		/// Returns the part of the text before the first separator and leaves what follows the separator in the text.
		/// Where the text holds no separator, returns all of it and leaves the text empty.
		/// </summary>
		/// <param name="separator">The separator string.</param>
		/// <param name="text">The text to cut; holds what follows the separator.</param>
		/// <returns>The part before the separator.</returns>
		public static string Splithead(string separator, ref string text) {
			string head = text;
			int index = text.IndexOf(separator, System.StringComparison.Ordinal);
			if(index < 0) {
				text = "";
				return head;
			}
			head = text.Substring(0, index);
			text = text.Substring(index + separator.Length);
			return head;
		}
	}
}
