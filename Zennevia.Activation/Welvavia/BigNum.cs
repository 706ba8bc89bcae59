using System.Numerics;
using System.Text;

namespace Welvavia
{
	/// <summary>
	/// A non-negative whole number read from digits in one base and written in another. The base
	/// is the number of characters given, each character standing for its index.
	/// </summary>
	public class BigNum
	{
		BigInteger mValue;

		/// <summary>
		/// Reads <paramref name="digits"/>, most significant first, in base baseChars.Length.
		/// </summary>
		public BigNum (string digits, string baseChars)
		{
			mValue = BigInteger.Zero;
			foreach (char c in digits)
			{
				mValue = mValue * baseChars.Length + baseChars.IndexOf (c);
			}
		}

		/// <summary>
		/// Writes the value in base baseChars.Length, without leading zeros; zero gives the first
		/// character.
		/// </summary>
		public string extractStringWithBaseChars (string baseChars)
		{
			if (mValue.IsZero)
			{
				return baseChars[0].ToString ();
			}

			StringBuilder builder = new StringBuilder ();
			BigInteger value = mValue;
			while (value > 0)
			{
				builder.Insert (0, baseChars[(int)(value % baseChars.Length)]);
				value /= baseChars.Length;
			}
			return builder.ToString ();
		}
	}
}
