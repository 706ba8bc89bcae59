using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Welvavia
{
	public enum ACGSeedCombination 
	{
		// email+email
		ee,
		// email+name
		EmailAndName,
		// name+email
		NameAndEmail,
		// name+name
		NameOnly,
		// hotsync+hotsync
		HotSync
	}
		
	public class GenericACG
	{
		#region Properties from Activation Code
		
		// various decoder informations
		string mHelpURL;
		ACGSeedCombination mSeedCombo;
		int mNameMin;
		int mEmailMin;
		int mSeedLength;
		int mHotSyncMin;

		// how to get values from serial
		int mLetterOrderLength;
		string[] mLetterModes;
		int mNumberLength;
		string mNumberOrder;
		string[] mNumberModes;
		int mDateLength;
		string mDateOrder;

		// character space informations
		int mBase;
		string mCharSpace;
		string mCharRule;

		#endregion Properties from Activation Code

		#region Constructors

		public GenericACG(string str)
		{
            ExtractInfosFromCode(str);
        }
			
		void ExtractInfosFromCode(string code)
		{
			// Settings arrive as '%'-separated "KEY:value" items. Items without a colon are
			// skipped, and a key that appears twice makes Dictionary.Add throw.
			string[] items = code.Split('%');
			Dictionary<string, string> info = new Dictionary<string, string>();
			foreach(var item in items)
			{
				string[] onePair = item.Split(':');
				if (onePair.Length > 1) info.Add(FormatKey(onePair[0]), onePair[1]);
			}
			ExtractInfosFromDictionnary(info);
		}
		
		/// <summary>
		/// Short keys are mapped to the long names used below. Unknown keys pass through unchanged,
		/// so the long names are accepted as well.
		/// </summary>
		string FormatKey(string key)
		{
			switch (key)
			{
				case "HELPURL"          : return "HELP_URL";
				case "SEEDCOMB":        return "SEED_COMBINATION";
				case "NAMEMIN":         return "NAME_MIN";
				case "MAILMIN":         return "EMAIL_MIN";
				case "SEEDLENGTH":      return "SEED_LENGTH";
				case "HOTSYNCMIN":      return "HOTSYNC_MIN";
				case "CHARINLEN":       return "CHARACTERS_ORDER_LENGTH";
				case "CHARMODES":       return "CHARACTERS_MODES";
				case "INTLENGTHS":      return "NUMBERS_LENGTH";
				case "INTIN":           return "NUMBERS_ORDER";
				case "INTMODES":        return "NUMBERS_MODES";
				case "DATELENGTH":      return "DATE_LENGTH";
				case "DATEIN":          return "Expires";
				case "REGCODEBASE":     return "SN_BASE";
				case "REGCODECHARSPACE": return "SN_CHARSPACE";
				case "REGCODERULE":     return "SN_RULE";
				default:                return key;
			}
		}

		/// <summary>
		/// Keys not listed here are ignored. A numeric setting that is not an integer makes
		/// int.Parse throw.
		/// </summary>
		void ExtractInfosFromDictionnary(Dictionary<string, string> code)
		{
			foreach (string key in code.Keys)
			{
				string valueTmp = code[key];
				switch (key)
				{
					case "HELP_URL":
						mHelpURL = valueTmp;
						break;
					case "SEED_COMBINATION":
						mSeedCombo = ParseSeedCombination(valueTmp);
						break;
					case "NAME_MIN":
						mNameMin = int.Parse (valueTmp);
						break;
					case "EMAIL_MIN":
						mEmailMin = int.Parse (valueTmp);
						break;
					case "SEED_LENGTH":
						mSeedLength = int.Parse (valueTmp);
						break;
					case "HOTSYNC_MIN":
						mHotSyncMin = int.Parse (valueTmp);
						break;
					case "CHARACTERS_ORDER_LENGTH":
						mLetterOrderLength = int.Parse (valueTmp);
						break;
					case "CHARACTERS_MODES":
						mLetterModes = valueTmp.Split (new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						break;
					case "NUMBERS_LENGTH":
						mNumberLength = int.Parse (valueTmp);
						break;
					case "NUMBERS_ORDER":
						mNumberOrder = valueTmp;
						break;
					case "NUMBERS_MODES":
						mNumberModes = valueTmp.Split (new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						break;
					case "DATE_LENGTH":
						mDateLength = int.Parse (valueTmp);
						break;
					case "Expires":
						mDateOrder = valueTmp;
						break;
					case "SN_BASE":
						mBase = int.Parse (valueTmp);
						break;
					case "SN_CHARSPACE":
						mCharSpace = valueTmp;
						break;
					case "SN_RULE":
						mCharRule = valueTmp;
						break;
				}
			}
		}

		/// <summary>
		/// The two-letter codes map directly. Any other value must be an enum member name such as
		/// "ee", otherwise Enum.Parse throws.
		/// </summary>
		static ACGSeedCombination ParseSeedCombination(string value)
		{
			switch (value)
			{
				case "en": return ACGSeedCombination.EmailAndName;
				case "ne": return ACGSeedCombination.NameAndEmail;
				case "nn": return ACGSeedCombination.NameOnly;
				case "hh": return ACGSeedCombination.HotSync;
				default:   return (ACGSeedCombination)Enum.Parse(typeof(ACGSeedCombination), value);
			}
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Returns null when a required part is shorter than its configured minimum. The seed is
		/// built in the combination's order before cleanup.
		/// </summary>
		public string GetUserSeedForName (string name,
		                                  string email,
		                                  string hotSync)
		{
			string seed;

			switch (this.mSeedCombo)
			{
				case ACGSeedCombination.ee:
					seed = email;
					if(email.Length < mEmailMin)
					{
						return null;
					}
					break;
				case ACGSeedCombination.EmailAndName:
					seed = email+name;
					if(email.Length < mEmailMin)
					{
						return null;
					}
					if(name.Length < mNameMin)
					{
						return null;
					}
					break;
				case ACGSeedCombination.NameAndEmail:
					seed = name+email;
					if(email.Length < mEmailMin)
					{
						return null;
					}
					if(name.Length < mNameMin)
					{
						return null;
					}
					break;
				case ACGSeedCombination.NameOnly:
					seed = name;
					if(name.Length < mNameMin)
					{
						return null;
					}
					break;
				case ACGSeedCombination.HotSync:
					seed = hotSync;
					if(hotSync.Length < mHotSyncMin)
					{
						return null;
					}
					break;
				default:
					return null;
			}

			// clean up
			seed = cleanup (seed);

			// and make seed the good size
			string result = seed;
			
			// A short seed is repeated and then cut to mSeedLength. For example, seed "ABC" with
			// length 8 gives n=2, so ABC+ABC+"AB" = "ABCABCAB".
			if(this.mSeedLength >= seed.Length)
			{
				int n = this.mSeedLength / seed.Length;
				int i;
				for(i=1; i<n; i++)
				{
					result += seed;
				}
				result += seed.Substring(0,this.mSeedLength-n*seed.Length);
			}
			else
			{
				result = seed.Substring (0, this.mSeedLength);
			}
			return result;
		}

		/// <summary>
		/// Returns 1 for a malformed string, 2 if the date is still ahead, 0 within four days after
		/// it, and 3 otherwise.
		/// </summary>
		public int DecodeDate (string str)
		{
			// check length
			if (string.IsNullOrEmpty(str) || str.Length != 4)
			{
				return 1;
			}

			// parts
			int day=int.Parse(str.Substring(0,3));
			if(day < 1)
			{
				day = 1;
			}
			int year=int.Parse(str.Substring(3,1));

			// The comparison is made against tomorrow, not today.
			DateTime today = DateTime.Today.AddDays(1);
			int todayDay=today.DayOfYear;
			int todayYear=today.Year%10;
			
			// before the date
			if(todayYear < year || (todayYear == year && todayDay < day))
			{
				return 2;
			}

			// within four days after the date
			if(todayYear == year && todayDay < day+4
				|| todayYear == year+1 && day > 362 && todayDay < 4)
			{
				return 0;
			}

			return 3;
		}

		#endregion Public Methods

		#region Private Methods

		string cleanup (string str)
		{
			// Only A-Z, 0-9 and non-ASCII characters are kept after uppercasing, so spaces and
			// punctuation do not change the seed.
			str=str.ToUpper();

			string result = string.Empty;
			int i = 0;
			for (i = 0; i < str.Length; i++)
			{
				char c = str[i];
				if (Regex.IsMatch (c.ToString(), @"[A-Z0-9]")
				   || Regex.IsMatch (c.ToString (), @"[^\x00-\x7F]"))
				{
					result += c;
				}
			}
			return result;
		}

		/// <summary>
		/// Weights alternate 2,1,2,... starting from the rightmost character, and the sum is
		/// reduced modulo mBase. With charspace "0123456789" and base 10, "12" gives 2*2+1*1=5, so
		/// the check digit is '5'.
		/// </summary>
		char ComputeCheckDigit (string str)
		{
			int i=str.Length-1;

			int step=2;
			int tem=0;
			while (i>=0)
			{
				tem+=mCharSpace.IndexOf (str[i])*step;
				if (step == 1)
				{
					step = 2;	
				}
				else
				{
					step = 1;
				}
				i--;
			}
			tem %= mBase;
			return mCharSpace[tem];
		}

		string GroupSerial (string str)
		{
			StringBuilder builder = new StringBuilder();
			
			// Needs at least 40 characters and yields eight groups of five joined by dashes.
			for (int index = 0; index < 8; ++index)
			{
				string toAppend = str.Substring (index * 5, 5);
				builder.Append (toAppend);
				
				if (index != 7)
				{
					builder.Append ('-');
				}
			}
			return builder.ToString();
		}

		public Dictionary<string, string> InfoFromRegCode (string code)
		{
			// remove all prefix and found checkdigit
			string rule = mCharRule;
			StringBuilder builder = new StringBuilder ();
			string registrationCode = code;
			char checkDigit = '\0';

			// This loop runs at most once, returning null when the code is shorter than the rule.
			while (rule.Length > registrationCode.Length)
			{
				return null;
			}

			// In the rule, '#' keeps the character and '^' marks a check-digit position. Every '^'
			// must hold the same character, and any other rule character drops its code character.
			while (rule.Length > 0 && registrationCode.Length > 0)
			{
				char ruleChar = rule[0];
				if (ruleChar == '#')
				{
					builder.Append (registrationCode.Substring (0, 1));
				}
				else if (ruleChar == '^')
				{
					char tmp = registrationCode[0];
					if (checkDigit != '\0' && tmp != checkDigit)
					{
						return null;
					}
					checkDigit = tmp;
				}
				rule = rule.Remove (0, 1);
				registrationCode = registrationCode.Remove (0, 1);
			}
			// Whatever follows the part covered by the rule is kept as payload.
			builder.Append (registrationCode);
			
			// check check digit
			if (checkDigit == '\0' || checkDigit != ComputeCheckDigit(builder.ToString()))
			{
				return null;
			}
			
			// tokenize with base
			BigNum tmpBase = new BigNum (builder.ToString (), mCharSpace);
			string rc = tmpBase.extractStringWithBaseChars ("0123456789");
			StringBuilder sNumbers = new StringBuilder ();
			
			// Pad with 0 to a whole number of groups
			rc = rc.PadLeft ((rc.Length + mNumberLength - 1) / mNumberLength * mNumberLength, '0');

			// Decode Numbers from ACG_NUMBERS_MODES
			if (mNumberModes.Length < rc.Length / mNumberLength)
			{
				return null;
			}
			int nbPos = 0;
			// Each mode is a letter preceded by an optional amount. A subtracts, S adds, M divides
			// and must divide exactly, and R swaps the two digits. For example, with mode "3A",
			// group 68 yields 65.
			while (nbPos < rc.Length)
			{
				string tmpStr = rc.Substring (nbPos, mNumberLength);
				int tmpInt = int.Parse(tmpStr);
				string modeTmp = mNumberModes[nbPos/ mNumberLength];
				char mode = modeTmp[modeTmp.Length - 1];
				int modValue = 0;
				if (modeTmp.Length - 1 > 0)
				{
					modValue = int.Parse (modeTmp.Substring (0, modeTmp.Length - 1));
				}
				char val;
			    switch (mode)
				{
					case 'A':
					{
						val = (char) (tmpInt - modValue);
					}
					break;
				    case 'S':
					{
						val = (char) (tmpInt + modValue);
					}
					break;
				    case 'M':
					{
						if (tmpInt % modValue != 0)
						{
							return null;
						}
						val = (char) (tmpInt / modValue);
					}
					break;
				    case 'R':
					{
						val = (char) ((tmpInt % 10) * 10 + (tmpInt / 10));
					}
					break;
				    default:
					{
						return null;
					}
				}
				sNumbers.Append (val);
				
				nbPos += mNumberLength;
			}
			
			// Extraction des info
			string nn=string.Empty;
			string nh=string.Empty;
			string nu=string.Empty;
			string nd=string.Empty;
			string s=sNumbers.ToString();
			
			for (int i=0; i<mSeedLength; i++)
			{
				var valueMode = new {mode = "ACG_LETTERS_MODES"+i.ToString()};
				// Takes the index of the named entry in mLetterModes as the position in the
				// decoded text. A missing entry makes FirstOrDefault return null, which throws
				// here.
				string modeTmpStr = mLetterModes.Select((str, index) => new {str, index}).Where(e => e.str == valueMode.mode).FirstOrDefault().index.ToString();
				nn+=s.Substring (int.Parse (modeTmpStr),1);
			}

			for (int i=0; i<mLetterOrderLength; i++)
			{
				var valueMode = new {mode = "ACG_NUMBERS_MODES"+i.ToString()};
				string modeTmpStr = mLetterModes.Select((str, index) => new {str, index}).Where(e => e.str == valueMode.mode).FirstOrDefault().index.ToString();
				nh+=s.Substring (int.Parse (modeTmpStr),1);
			}

			for (int i=0; i<mDateLength; i++)
			{
				var valueMode = new {mode = "ACG_EXPIRE_MODES"+i.ToString()};
				string modeTmpStr = mLetterModes.Select((str, index) => new {str, index}).Where(e => e.str == valueMode.mode).FirstOrDefault().index.ToString();
				nu+=s.Substring (int.Parse (modeTmpStr),1);
			}

			for (int i=0; i<4; i++)
			{
				var valueMode = new {mode = "ACG_EXTRA_MODES"+i.ToString()};
				string modeTmpStr = mLetterModes.Select((str, index) => new {str, index}).Where(e => e.str == valueMode.mode).FirstOrDefault().index.ToString();
				nd+=s.Substring (int.Parse (modeTmpStr),1);
			}

			// The result always has these four keys; a failed check returns null instead.
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("Name", nn);
			dict.Add("Option", nh);
			dict.Add("Expires", nu);
			dict.Add("Extra", nd);

			return dict;
		}

		#endregion Private Methods
    }
}
