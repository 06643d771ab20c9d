using System.Collections.Generic;

namespace Bootstrap
{
	/// <summary>
	/// The program hides its own strings behind these numbers. This source holds none of them, so
	/// every lookup fails and says which number was asked for.
	/// </summary>
	public static class ResourceTable
	{
		public static string ReadString(int number)
		{
			throw new KeyNotFoundException("string " + number + " is not in this source");
		}
	}
}
