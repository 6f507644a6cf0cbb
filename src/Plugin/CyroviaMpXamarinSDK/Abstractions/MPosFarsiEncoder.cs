/*
 * Turns a Unicode string of Farsi and Latin text into one byte per character for the MPosCodePage
 * Farsi modes. For many letters it picks a different byte depending on whether the neighbouring
 * characters join to them. It puts the bytes in right-to-left order while runs of Latin letters
 * and digits keep their left-to-right order. getFarsiEncodingData picks the path:
 * unicodeToIranforEng cuts each line into English and non-English runs and encodes them with
 * getFarsiEncodingBytes, while unicodeToIran encodes the whole string in reading order and then
 * lets reverseforUnicodeToIran reorder it. The class keeps no state between calls, so the calls
 * are independent.
 */
using System;
using System.IO;
using System.Linq;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
	/// <summary>
	/// This class re-compute the font data
	/// </summary>
	class MPosFarsiEncoder
	{
		/// <summary>
		/// Only MPOS_CODEPAGE_FARSI_II, which is also the default, goes through the line- and
		/// run-based path. Every other code page value, Farsi or not, falls through to
		/// unicodeToIran.
		/// </summary>
		public byte[] getFarsiEncodingData(string data, MPosCodePage CodePage = MPosCodePage.MPOS_CODEPAGE_FARSI_II)
		{
			if (CodePage == MPosCodePage.MPOS_CODEPAGE_FARSI_II)
				return unicodeToIranforEng(data);
			return unicodeToIran(data);
		}

		/// <summary>
		/// This function amended the byte array to reverse
		/// </summary>
		/// <param name="data">The byte array(header)</param>
		/// <returns>The re-computed byte array</returns>
		private byte[] getReverseBytes(byte[] data)
		{
			// Writes into a new array, so the caller's array is left as it was. Index i moves to
			// Length - 1 - i, so {1, 2, 3} becomes {3, 2, 1}.
			byte[] reverseBytes = new byte[data.Length];

			for (int i = data.Length - 1; i >= 0; i--)
			{
				reverseBytes[data.Length - 1 - i] = data[i];
			}
			return reverseBytes;
		}

		/// <summary>
		/// This function calculates the count of line
		/// </summary>
		/// <param name="str">The range of calculates</param>
		/// <returns>The count of line</returns>
		private int getLineCount(string str)
		{
			// null and the empty string both count as zero lines. Any other string counts one more
			// line than it has Environment.NewLine separators.
			if (str == null)
				return 0;
			else if (str == string.Empty)
				return 0;

			int index = -1;
			int lineCount = 0;

			// Each search starts one past the last hit, so each separator is counted once. Where
			// Environment.NewLine is "\r\n", "a\r\nb" gives one hit and returns 2, and a lone '\n'
			// is not counted there.
			while (-1 != (index = str.IndexOf(System.Environment.NewLine, index + 1)))
				lineCount++;

			return (lineCount + 1);
		}

		/// <summary>
		/// This function converts the byte to Farsi language (isolated,first,middle,last)
		/// </summary>
		/// <param name="characters">String type data</param>
		/// <param name="reverse">check whether reverse or not</param>
		/// <returns>The re-computed byte array</returns>
		private byte[] getFarsiEncodingBytes(string characters, bool reverse)
		{
			// Maps each character of a run to one byte at the same index. The neighbour checks
			// assume the run is in reversed line order, as unicodeToIranforEng builds it. So
			// chString[i - 1] is the character that follows in the line, and chString[i + 1] is
			// the one that precedes it.
			char[] chString = characters.ToCharArray();
			byte[] bytedata = new byte[chString.Length];
			for (int i = 0; i < chString.Length; i++)
			{
				// Both flags start true for every character and are lowered only by the four-code
				// letters (ع, غ, ه, ی). The other cases ignore them.
				bool islast = true;
				bool isFirst = true;
				switch (chString[i])
				{
					case '\u007F': // {&<>&}
						bytedata[i] = 0x7F;
						break;
					case 'ا': // {&<>&}
						bytedata[i] = 0x90;
						if (i + 1 == chString.Length)
						{
						}
						else
						{
							// The second code is chosen when the character before it in the line
							// is neither in isMonfaselCharacter's set nor counted by isEnglish. A
							// space counts as English, since it lies in the 0 to '~' range, so ا
							// after a space keeps 0x90.
							if (!isMonfaselCharacter(chString[i + 1]) &&
								!isEnglish(chString[i + 1]))
								bytedata[i] = 0x91;
						}
						break;
					case 'ب': // {&<>&}
						bytedata[i] = 0x92;
						// This two-code pattern repeats for most letters below. The first code is
						// used at the start of the run, or when the character after it in the line
						// is a space or English. The second code is used otherwise.
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0x92 : (byte)0x93;
						break;
					case 'پ': // {&<>&}
						bytedata[i] = 0x94;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0x94 : (byte)0x95;
						break;
					case 'ت': // {&<>&}
						bytedata[i] = 0x96;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0x96 : (byte)0x97;
						break;
					case 'ث': // {&<>&}
						bytedata[i] = 0x98;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0x98 : (byte)0x99;
						break;
					case 'ج': // {&<>&}
						bytedata[i] = 0x9A;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0x9A : (byte)0x9B;
						break;
					case 'چ': // {&<>&}
						bytedata[i] = 0x9C;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0x9C : (byte)0x9D;
						break;
					case 'ح': // {&<>&}
						bytedata[i] = 0x9E;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0x9E : (byte)0x9F;
						break;
					case 'خ': // {&<>&}
						bytedata[i] = 0xA0;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xA0 : (byte)0xA1;
						break;
					// These letters, like ر, ز, ژ, ط, ظ and و further down, always get one fixed
					// code whatever their neighbours are.
					case 'د': // {&<>&}
						bytedata[i] = 0xA2;
						break;
					case 'ذ': // {&<>&}
						bytedata[i] = 0xA3;
						break;
					case 'ر': // {&<>&}
						bytedata[i] = 0xA4;
						break;
					case 'ز': // {&<>&}
						bytedata[i] = 0xA5;
						break;
					case 'ژ': // {&<>&}
						bytedata[i] = 0xA6;
						break;
					case 'س': // {&<>&}
						bytedata[i] = 0xA7;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xA7 : (byte)0xA8;
						break;
					case 'ش': // {&<>&}
						bytedata[i] = 0xA9;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xA9 : (byte)0xAA;
						break;
					case 'ص': // {&<>&}
						bytedata[i] = 0xAB;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xAB : (byte)0xAC;
						break;
					case 'ض': // {&<>&}
						bytedata[i] = 0xAD;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xAD : (byte)0xAE;
						break;
					case 'ط': // {&<>&}
						bytedata[i] = 0xAF;
						break;
					case 'ظ': // {&<>&}
						bytedata[i] = 0xE0;
						break;
					case 'ع': // {&<>&}
						// isFirst drops when the character before it in the line is a letter
						// outside isMonfaselCharacter's set that is not English. islast drops when
						// the character after it is neither a space nor English. The four
						// combinations pick four codes: ع between two such letters leaves both
						// flags false and gets 0xE3.
						if (i + 1 == chString.Length)
						{
						}
						else
						{
							if (!isMonfaselCharacter(chString[i + 1]) &&
								!isEnglish(chString[i + 1]))
								isFirst = false;
						}
						if (i - 1 < 0)
						{
						}
						else
						{
							if (!isSpace_Or_English(chString[i - 1]))
								islast = false;
						}

						if (isFirst && islast)
							bytedata[i] = 0xE1;
						else if (!isFirst && islast)
							bytedata[i] = 0xE2;
						else if (isFirst && !islast)
							bytedata[i] = 0xE4;
						else if (!isFirst && !islast)
							bytedata[i] = 0xE3;
						break;
					case 'غ': // {&<>&}
						if (i + 1 == chString.Length)
						{
						}
						else
						{
							if (!isMonfaselCharacter(chString[i + 1]) &&
								!isEnglish(chString[i + 1]))
								isFirst = false;
						}
						if (i - 1 < 0)
						{
						}
						else
						{
							if (!isSpace_Or_English(chString[i - 1]))
								islast = false;
						}

						if (isFirst && islast)
							bytedata[i] = 0xE5;
						else if (!isFirst && islast)
							bytedata[i] = 0xE6;
						else if (isFirst && !islast)
							bytedata[i] = 0xE8;
						else if (!isFirst && !islast)
							bytedata[i] = 0xE7;
						break;
					case 'ف': // {&<>&}
						bytedata[i] = 0xE9;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xE9 : (byte)0xEA;
						break;
					case 'ق': // {&<>&}
						bytedata[i] = 0xEB;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xEB : (byte)0xEC;
						break;
					case 'ک': // {&<>&}
						bytedata[i] = 0xED;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xED : (byte)0xEE;
						break;
					case 'گ': // {&<>&}
						bytedata[i] = 0xEF;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xEF : (byte)0xF0;
						break;
					case 'ل': // {&<>&}
						bytedata[i] = 0xF1;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xF1 : (byte)0xF3;
						break;
					case 'م': // {&<>&}
						bytedata[i] = 0xF4;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xF4 : (byte)0xF5;
						break;
					case 'ن': // {&<>&}
						bytedata[i] = 0xF6;
						if (i - 1 < 0)
						{
						}
						else
							bytedata[i] = isSpace_Or_English(chString[i - 1]) ? (byte)0xF6 : (byte)0xF7;
						break;
					case 'و': // {&<>&}
						bytedata[i] = 0xF8;
						break;
					case 'ه': // {&<>&}
						// Same four-way choice as for ع, except that both combinations with islast
						// true give 0xF9.
						if (i + 1 == chString.Length)
						{
						}
						else
						{
							if (!isMonfaselCharacter(chString[i + 1]) &&
								!isEnglish(chString[i + 1]))
								isFirst = false;
						}
						if (i - 1 < 0)
						{
						}
						else
						{
							if (!isSpace_Or_English(chString[i - 1]))
								islast = false;
						}

						if (isFirst && islast)
							bytedata[i] = 0xF9;
						else if (!isFirst && islast)
							bytedata[i] = 0xF9;
						else if (isFirst && !islast)
							bytedata[i] = 0xFB;
						else if (!isFirst && !islast)
							bytedata[i] = 0xFA;
						break;
					case 'ی': // {&<>&}
						// Same four-way choice, except that both combinations with islast false
						// give 0xFE.
						if (i + 1 == chString.Length)
						{
						}
						else
						{
							if (!isMonfaselCharacter(chString[i + 1]) &&
								!isEnglish(chString[i + 1]))
								isFirst = false;
						}
						if (i - 1 < 0)
						{
						}
						else
						{
							if (!isSpace_Or_English(chString[i - 1]))
								islast = false;
						}

						if (isFirst && islast)
							bytedata[i] = 0xFC;
						else if (!isFirst && islast)
							bytedata[i] = 0xFD;
						else if (isFirst && !islast)
							bytedata[i] = 0xFE;
						else if (!isFirst && !islast)
							bytedata[i] = 0xFE;
						break;
					// Persian digits and the signs that follow map to fixed codes. isEnglish also
					// counts every one of them except ئ as English, so inside unicodeToIranforEng
					// they join Latin runs.
					case '۰': // {&<>&}
						bytedata[i] = 0x80;
						break;
					case '۱': // {&<>&}
						bytedata[i] = 0x81;
						break;
					case '۲': // {&<>&}
						bytedata[i] = 0x82;
						break;
					case '۳': // {&<>&}
						bytedata[i] = 0x83;
						break;
					case '۴': // {&<>&}
						bytedata[i] = 0x84;
						break;
					case '۵': // {&<>&}
						bytedata[i] = 0x85;
						break;
					case '۶': // {&<>&}
						bytedata[i] = 0x86;
						break;
					case '۷': // {&<>&}
						bytedata[i] = 0x87;
						break;
					case '۸': // {&<>&}
						bytedata[i] = 0x88;
						break;
					case '۹': // {&<>&}
						bytedata[i] = 0x89;
						break;
					case '،': // {&<>&}
						bytedata[i] = 0x8A;
						break;
					case 'ـ': // {&<>&}
						bytedata[i] = 0x8B;
						break;
					case '؟': // {&<>&}   
						bytedata[i] = 0x8C;
						break;
					case 'آ': // {&<>&}      
						bytedata[i] = 0x8D;
						break;
					case 'ئ': // {&<>&}     
						bytedata[i] = 0x8E;
						break;
					case 'ء': // {&<>&}
						bytedata[i] = 0x8F;
						break;
					// Anything else, including Latin text and ASCII control characters, is cast to
					// byte, which keeps only the low 8 bits. ASCII values therefore pass through
					// unchanged.
					default:										// {&<>&}
						bytedata[i] = (byte)(chString[i]);
						break;
				}
			}
			// Only English runs are flipped back here. Non-English runs stay in the reversed order
			// in which unicodeToIranforEng collected them. An empty run gives an empty array, not
			// null.
			if (reverse)
				return getReverseBytes(bytedata);
			else
				return bytedata;
		}

		/// <summary>
		/// This function is space_or_English inspection
		/// </summary>
		/// <param name="character"></param>
		/// <returns>true : The character is space_or_English / false : The character is not space_or_English</returns>
		private bool isSpace_Or_English(char character)
		{
			// Adds the plain space to isEnglish's set. Other ASCII whitespace such as '\t' already
			// lies inside isEnglish's 0 to '~' range.
			if (character == ' ')
				return true;

			return isEnglish(character);
		}

		/// <summary>
		/// This function is isMonfaselCharacter inspection
		/// </summary>
		/// <param name="character"></param>
		/// <returns>true : The character is isMonfaselCharacter / false : The character is not isMonfaselCharacter</returns>
		private bool isMonfaselCharacter(char character)
		{
			bool iswriteOrnot = false;

			// True only for the code points of ا, د, ذ, ر, ز, ژ and و. getFarsiEncodingBytes tests
			// the character before a letter in the line against this set: when it is in the set,
			// the letter keeps the code it would get after a space.
			if (character == 0x627)
				iswriteOrnot = true;
			else if (character == 0x62F)
				iswriteOrnot = true;
			else if (character == 0x630)
				iswriteOrnot = true;
			else if (character == 0x631)
				iswriteOrnot = true;
			else if (character == 0x632)
				iswriteOrnot = true;
			else if (character == 0x698)
				iswriteOrnot = true;
			else if (character == 0x648)
				iswriteOrnot = true;
			else
				iswriteOrnot = false;

			return iswriteOrnot;
		}

		/// <summary>
		/// This function is Englihs inspection
		/// </summary>
		/// <param name="character"></param>
		/// <returns>true : The character is Englihs / false : The character is not Englihs</returns>
		private bool isEnglish(char character)
		{
			bool iswriteOrnot = false;

			// Every code unit from 0 to '~' counts as English, including control characters,
			// space, digits and punctuation. The switch adds a fixed list of Arabic-script signs
			// and the Persian digits.
			if (character >= 0 && character <= '~')
			{
				return true;
			}
			else
			{
				switch (character)
				{
					case '؆':	//{&<>&}
					case '،':	//{&<>&}
					case '؟':	//{&<>&}   
					case 'ء':	//{&<>&}
					case 'آ':	//{&<>&} 
					case 'ـ':	//{&<>&}
					case '۰':	//{&<>&}
					case '۱':	//{&<>&}
					case '۲':	//{&<>&}
					case '۳':	//{&<>&}
					case '۴':	//{&<>&}
					case '۵':	//{&<>&}
					case '۶':	//{&<>&}
					case '۷':	//{&<>&}
					case '۸':	//{&<>&}
					case '۹':	//{&<>&}
						iswriteOrnot = true;
						break;
					default:
						iswriteOrnot = false;
						break;
				}
				return iswriteOrnot;
			}
		}

		/// <summary>
		/// This function is isolated inspection
		/// </summary>
		/// <param name="character"></param>
		/// <returns>true : The character is isolated / false : The character is not isolated</returns>
		private bool isIsolated(char CH)
		{
			// Returns false for the 26 letters listed and true for everything else, such as
			// spaces, '\n', Latin text and ا, د, ذ, ر, ز, ژ, و. unicodeToIran calls it on the
			// previous character to choose a letter's code.
			switch (CH)
			{
				case 'ئ':
				case 'ب':
				case 'پ':
				case 'ت':
				case 'ث':
				case 'ج':
				case 'ح':
				case 'خ':
				case 'س':
				case 'ش':
				case 'ص':
				case 'ض':
				case 'ط':
				case 'ظ':
				case 'ع':
				case 'غ':
				case 'ف':
				case 'ق':
				case 'ل':
				case 'م':
				case 'ن':
				case 'ه':
				case 'چ':
				case 'ک':
				case 'گ':
				case 'ی':
					return false;
				default:
					break;
			}
			return true;
		}

		/* FA2 算法 */
		/**
		* 功能：将序列倒置
		* 输入：B 待倒置的序列
		* 输出：倒置后的字符序列。
		*/
		public byte[] reverseforUnicodeToIran(byte[] B)
		{
			// Two passes use the same tests. The first counts the positions that belong to
			// left-to-right text, and the second records those indexes in ascending order, so the
			// two must stay identical or ltrIndexes is overrun or left short. B itself is changed
			// in place by the run reversal before a fully reversed copy is returned.
			int[] ltrIndexes = null;
			int i, j, k;
			int No = 0;
			byte[] temp;

			for (i = 0; i < B.Length; i++)
			{
				// unicodeToIran writes every Farsi code as 0x80 or above, so these ASCII tests
				// only match bytes that passed through unchanged. ASCII digits and Latin letters
				// always count.
				if ((B[i] >= '0' && B[i] <= '9') || (B[i] >= 'A' && B[i] <= 'Z') || (B[i] >= 'a' && B[i] <= 'z') ||
					B[i] == ':' || B[i] == '.' || B[i] == ',' || B[i] == '-' || B[i] == '/' || B[i] == '(' || B[i] == ')' || B[i] == '@')
				{
					// The punctuation : . , - / ( ) @ counts only away from both ends of B, and
					// only when a neighbour is a Latin letter or digit or the next byte is '+'.
					if (B[i] == ':' || B[i] == '.' || B[i] == ',' || B[i] == '-' || B[i] == '/' || B[i] == '(' || B[i] == ')' || B[i] == '@')
					{
						if (i == 0 || i == B.Length - 1)
							continue;

						if ((B[i - 1] >= '0' && B[i - 1] <= '9') || (B[i + 1] >= '0' && B[i + 1] <= '9') ||
							(B[i - 1] >= 'A' && B[i - 1] <= 'Z') || (B[i + 1] >= 'A' && B[i + 1] <= 'Z') ||
							(B[i - 1] >= 'a' && B[i - 1] <= 'z') || (B[i + 1] >= 'a' && B[i + 1] <= 'z') ||
							'+' == B[i + 1])
							No++;
						continue;
					}

					No++;
					continue;
				}
				if (B[i] == ' ')
				{
					if (i == 0 || i == B.Length - 1)
						continue;

					// A space counts only away from both ends and next to a Latin letter or digit,
					// so the space in "AB 12" stays inside the left-to-right run.
					if ((B[i - 1] >= '0' && B[i - 1] <= '9') || (B[i + 1] >= '0' && B[i + 1] <= '9') ||
						(B[i - 1] >= 'A' && B[i - 1] <= 'Z') || (B[i + 1] >= 'A' && B[i + 1] <= 'Z') ||
						(B[i - 1] >= 'a' && B[i - 1] <= 'z') || (B[i + 1] >= 'a' && B[i + 1] <= 'z'))
						No++;
					continue;
				}
				if (B[i] == '+')
				{										// {&<>&}
					if (i == 0 || i == B.Length - 1)
						continue;

					// '+' counts only when a digit follows, which keeps a sign such as "+12" with
					// its number.
					if ((B[i + 1] >= '0' && B[i + 1] <= '9'))
						No++;
					continue;
				}
			}
			// With no left-to-right positions, no run is reversed and only the final full reversal
			// takes place.
			if (No != 0)
			{
				ltrIndexes = new int[No];
				int ltrCount = 0;
				for (i = 0; i < B.Length; i++)
				{
					if ((B[i] >= '0' && B[i] <= '9') || (B[i] >= 'A' && B[i] <= 'Z') || (B[i] >= 'a' && B[i] <= 'z') ||
						B[i] == ':' || B[i] == '.' || B[i] == ',' || B[i] == '-' || B[i] == '/' || B[i] == '(' || B[i] == ')' || B[i] == '@')
					{
						if (B[i] == ':' || B[i] == '.' || B[i] == ',' || B[i] == '-' || B[i] == '/' || B[i] == '(' || B[i] == ')' || B[i] == '@')
						{
							if (i == 0 || i == B.Length - 1)
								continue;

							if ((B[i - 1] >= '0' && B[i - 1] <= '9') || (B[i + 1] >= '0' && B[i + 1] <= '9') ||
								(B[i - 1] >= 'A' && B[i - 1] <= 'Z') || (B[i + 1] >= 'A' && B[i + 1] <= 'Z') ||
								(B[i - 1] >= 'a' && B[i - 1] <= 'z') || (B[i + 1] >= 'a' && B[i + 1] <= 'z') ||
								'+' == B[i + 1])
							{
								ltrIndexes[ltrCount] = i;
								ltrCount++;
							}
							continue;
						}

						ltrIndexes[ltrCount] = i;
						ltrCount++;
						continue;
					}

					if (B[i] == ' ')
					{
						if (i == 0 || i == B.Length - 1)
							continue;

						if ((B[i - 1] >= '0' && B[i - 1] <= '9') || (B[i + 1] >= '0' && B[i + 1] <= '9') ||
							(B[i - 1] >= 'A' && B[i - 1] <= 'Z') || (B[i + 1] >= 'A' && B[i + 1] <= 'Z') ||
							(B[i - 1] >= 'a' && B[i - 1] <= 'z') || (B[i + 1] >= 'a' && B[i + 1] <= 'z'))
						{
							ltrIndexes[ltrCount] = i;
							ltrCount++;
						}
						continue;
					}

					if (B[i] == '+')
					{									// {&<>&}
						if (i == 0 || i == B.Length - 1)
							continue;

						if ((B[i + 1] >= '0' && B[i + 1] <= '9'))
						{
							ltrIndexes[ltrCount] = i;
							ltrCount++;
						}
						continue;
					}

				}
				int first;
				int last;
				int beg;
				first = ltrIndexes[0];
				last = 0;

				byte[] lp = null;
				byte[] lc = null;
				int np = 0;

				// ltrIndexes is ascending, so a gap bigger than 1 between neighbours ends a run,
				// and first holds the start of the current run. np advances together with k, so
				// the np == Length - 1 branch closes the last run on the final pass.
				for (k = 0; k < No; k++)
				{
					if (np == (ltrIndexes.Length - 1))
					{
						last = ltrIndexes[k];
						// lp copies B[first..last] and lc holds the same bytes backwards, so
						// copying lc back reverses that run inside B.
						lp = new byte[last - first + 1];
						lc = new byte[last - first + 1];
						j = 0;
						for (beg = first; beg < last + 1; beg++)
						{
							lp[j] = B[beg];
							j++;
						}
						for (int m = 0; m < last - first + 1; m++)
						{
							lc[m] = lp[last - first - m];
						}
						j = 0;
						for (int n = first; n < last + 1; n++)
						{
							B[n] = lc[j];
							j++;
						}
						continue;

					}

					if ((ltrIndexes[np + 1] - ltrIndexes[np]) > 1)
					{
						last = ltrIndexes[k];
						lp = new byte[last - first + 1];
						lc = new byte[last - first + 1];
						j = 0;
						for (int l = first; l < last + 1; l++)
						{
							lp[j] = B[l];
							j++;
						}
						for (int m = 0; m < last - first + 1; m++)
						{
							lc[m] = lp[last - first - m];
						}
						j = 0;
						for (int n = first; n < last + 1; n++)
						{
							B[n] = lc[j];
							j++;
						}
						first = ltrIndexes[k + 1];
						np++;
					}
					else
						np++;
				}
			}

			// Example: [x, '1', '2', y], where x and y are Farsi codes, records indexes 1 and 2.
			// The run becomes [x, '2', '1', y], and this full reversal gives [y, '1', '2', x], so
			// the digits read left to right again while everything else is reversed.
			temp = new byte[B.Length];
			for (i = 0; i < B.Length; i++)
				temp[i] = B[B.Length - 1 - i];
			return temp;
		}

		/******************************************************
		* 이 함수는 Unicode 로 입력된 Bytedata 를 이란코드표로 변경해주는 함수입니다.
		* 
		* 1) _In_ char*      charData : 프린터로 출력될 data
		* 
		* return 값은 아래와 같습니다.
		* 1) byte array
		***************************************************/
		private byte[] unicodeToIran(string charData)
		{
			// Encodes in reading order, one byte per char. ASCII up to '~' passes through, mapped
			// letters get a code chosen from their neighbours, and any other character above '~'
			// keeps the array's default 0.
			char[] temp = charData.ToCharArray();
			byte[] arByte = new byte[charData.Length];

			for (int i = 0; i < charData.Length; i++)
			{
				if (temp[i] <= '~') // {&<>&}
				{
					arByte[i] = (byte)(temp[i]);
				}
				else
				{
					switch ((ushort)temp[i])
					{
						case 0x06F0: // {&<>&}
							arByte[i] = 0x80;
							break;
						case 0x06F1: // {&<>&}
							arByte[i] = 0x81;
							break;
						case 0x06F2: // {&<>&}
							arByte[i] = 0x82;
							break;
						case 0x06F3: // {&<>&}
							arByte[i] = 0x83;
							break;
						case 0x06F4: // {&<>&}
							arByte[i] = 0x84;
							break;
						case 0x06F5: // {&<>&}
							arByte[i] = 0x85;
							break;
						case 0x06F6: // {&<>&}
							arByte[i] = 0x86;
							break;
						case 0x06F7: // {&<>&}
							arByte[i] = 0x87;
							break;
						case 0x06F8: // {&<>&}
							arByte[i] = 0x88;
							break;
						case 0x06F9: // {&<>&}
							arByte[i] = 0x89;
							break;

						case 0x060C: // {&<>&}
							arByte[i] = 0x8A;
							break;
						case 0x0640: // {&<>&}
							arByte[i] = 0x8B;
							break;
						case 0x061F: // {&<>&}
							arByte[i] = 0x8C;
							break;

						case 0x0622: // {&<>&}
							arByte[i] = 0x8D;
							break;
						case 0x0626: // {&<>&}
							arByte[i] = 0x8E;
							break;
						case 0x0621: // {&<>&}
							arByte[i] = 0x8F;
							break;

						// Alef looks backward: it gets the second code only when the previous
						// character is one of isIsolated's 26 letters.
						case 0x0627:                            // {&<>&}                      
							if (i == 0)
								arByte[i] = 0x90;
							else
							{
								if (isIsolated(temp[i - 1]))                // {&<>&}
									arByte[i] = 0x90;
								else
									arByte[i] = 0x91;                       // {&<>&}
							}
							break;

						// Two-code letters here look at the next character in reading order. They
						// get the first code at the end of the string or before a space or '\n',
						// and the second code before anything else, including Latin letters and
						// '\r'.
						case 0x0628:                            // {&<>&}                      
							if (i + 1 == charData.Length)
								arByte[i] = 0x92;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0x92;
							else
								arByte[i] = 0x93;                       // {&<>&}
							break;

						case 0x067E:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0x94;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0x94;
							else
								arByte[i] = 0x95;                       // {&<>&}
							break;

						case 0x062A:                            // {&<>&}                      
							if (i + 1 == charData.Length)
								arByte[i] = 0x96;                      // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0x96;
							else
								arByte[i] = 0x97;                      // {&<>&}
							break;

						case 0x062B:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0x98;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0x98;
							else
								arByte[i] = 0x99;                       // {&<>&}
							break;
						case 0x062C:                            // {&<>&}                      
							if (i + 1 == charData.Length)
								arByte[i] = 0x9A;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0x9A;
							else
								arByte[i] = 0x9B;                       // {&<>&}
							break;

						case 0x0686:                      // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0x9C;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0x9C;
							else
								arByte[i] = 0x9D;                       // {&<>&}
							break;

						case 0x062D:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0x9E;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0x9E;
							else
								arByte[i] = 0x9F;                       // {&<>&}
							break;

						case 0x062E:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xA0;                      // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xA0;
							else
								arByte[i] = 0xA1;                      // {&<>&}
							break;

						case 0x062F:                            // {&<>&}
							arByte[i] = 0xA2;
							break;

						case 0x0630:                            // {&<>&}
							arByte[i] = 0xA3;
							break;

						case 0x0631:                            // {&<>&}
							arByte[i] = 0xA4;
							break;

						case 0x0632:                            // {&<>&}
							arByte[i] = 0xA5;
							break;

						case 0x0698:                            // {&<>&}
							arByte[i] = 0xA6;
							break;

						case 0x0633:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xA7;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xA7;
							else
								arByte[i] = 0xA8;                       // {&<>&}
							break;

						case 0x0634:                            // {&<>&}                      
							if (i + 1 == charData.Length)
								arByte[i] = 0xA9;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xA9;
							else
								arByte[i] = 0xAA;                       // {&<>&}
							break;

						case 0x0635:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xAB;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xAB;
							else
								arByte[i] = 0xAC;                       // {&<>&}
							break;

						case 0x0636:                      // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xAD;                      // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xAD;
							else
								arByte[i] = 0xAE;                      // {&<>&}
							break;

						case 0x0637:                            // {&<>&}
							arByte[i] = 0xAF;
							break;

						case 0x0638:                            // {&<>&}
							arByte[i] = 0xE0;
							break;

						// The previous character, tested with isIsolated, chooses within a pair.
						// The next character (end of string, space or '\n') chooses between the
						// two pairs. For example, ع after ب and before ل gets 0xE3.
						case 0x0639:                            // {&<>&}
							if ((i + 1 == charData.Length) && (i == 0 || isIsolated(temp[i - 1])))
								arByte[i] = 0xE1;               // {&<>&}
							else if ((i + 1 == charData.Length) && (i == 0 || !isIsolated(temp[i - 1])))
								arByte[i] = 0xE2;               // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xE1;
								else
									arByte[i] = 0xE2;
							}
							else
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xE4;
								else
									arByte[i] = 0xE3;
							}
							break;
						case 0x063A:                            // {&<>&}
							if ((i + 1 == charData.Length) && (i == 0 || isIsolated(temp[i - 1])))
								arByte[i] = 0xE5;                       // {&<>&}
							else if ((i + 1 == charData.Length) && (i == 0 || !isIsolated(temp[i - 1])))
								arByte[i] = 0xE6;                      // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xE5;
								else
									arByte[i] = 0xE6;
							}
							else
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xE8;
								else
									arByte[i] = 0xE7;
							}
							break;

						case 0x0641:                            // {&<>&}                           
							if (i + 1 == charData.Length)
								arByte[i] = 0xE9;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xE9;
							else
								arByte[i] = 0xEA;                       // {&<>&}
							break;

						case 0x0642:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xEB;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xEB;
							else
								arByte[i] = 0xEC;                       // {&<>&}
							break;

						case 0x06A9:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xED;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xED;
							else
								arByte[i] = 0xEE;                       // {&<>&}
							break;

						case 0x06AF:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xEF;                     // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xEF;
							else
								arByte[i] = 0xF0;                   // {&<>&}
							break;

						case 0x0644:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xF1;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xF1;
							else
								arByte[i] = 0xF3;                       // {&<>&}
							break;

						case 0x0645:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xF4;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xF4;
							else
								arByte[i] = 0xF5;                       // {&<>&}
							break;

						case 0x0646:                            // {&<>&}
							if (i + 1 == charData.Length)
								arByte[i] = 0xF6;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
								arByte[i] = 0xF6;
							else
								arByte[i] = 0xF7;                       // {&<>&}
							break;

						case 0x0648:                            // {&<>&}
							arByte[i] = 0xF8;
							break;

						// At the end of the string after one of isIsolated's letters, neither of
						// the first two tests matches, so the else branch below gives 0xFA.
						case 0x0647:                            // {&<>&}
							if ((i + 1 == charData.Length) && (i == 0 || isIsolated(temp[i - 1])))
								arByte[i] = 0xF9;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xF9;
								else
									arByte[i] = 0xF9;
							}
							else
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xFB;
								else
									arByte[i] = 0xFA;
							}
							break;

						// When the next character is not the end, a space or '\n', 0xFE is used
						// whatever precedes it.
						case 0x06CC:                            // {&<>&}
							if ((i + 1 == charData.Length) && (i == 0 || isIsolated(temp[i - 1])))
								arByte[i] = 0xFC;                       // {&<>&}
							else if ((i + 1 == charData.Length) && (i == 0 || !isIsolated(temp[i - 1])))
								arByte[i] = 0xFD;                       // {&<>&}
							else if (i + 1 != charData.Length && (temp[i + 1] == ' ' || temp[i + 1] == '\n'))
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xFC;
								else
									arByte[i] = 0xFD;
							}
							else
							{
								if (i == 0 || isIsolated(temp[i - 1]))
									arByte[i] = 0xFE;
								else
									arByte[i] = 0xFE;
							}
							break;

						default:
							break;
					}
				} // {&<>&}
			} // {&<>&}

			// The bytes are still in reading order at this point. The reordering gives
			// right-to-left order with the Latin and digit runs restored.
			return reverseforUnicodeToIran(arByte);
		}
		/* FA2 Algorithm 确认 */

		/******************************************************
		* 이 함수는 Unicode 로 입력된 Bytedata 를 이란코드표로 변경해주는 함수입니다.
		* 
		* 1) _In_ char   *charData : 프린터로 출력될 data
		* 
		* return 값은 아래와 같습니다.
		* 1) byte array
		***************************************************/
		private byte[] unicodeToIranforEng(string charData)
		{
			// Split keeps empty entries, so blank lines and a trailing '\n' show up as empty
			// strings. Each empty entry except the last becomes "\n", which encodes to a single
			// newline byte. For example, "a\n\nb" gives "a", "\n", "b" and then the bytes a, '\n',
			// '\n', b.
			string[] strArr = charData.Split(new char[] { '\n' });
			string[] textLines = new string[strArr.Length];

			if (strArr.Length == 0)
			{
				for (int i = 0; i < textLines.Length; i++)
					textLines[i] = "\n";
			}
			else
			{
				for (int i = 0; i < strArr.Length; i++)
					textLines[i] = strArr[i];
				for (int i = 0; i < textLines.Length - 1; i++)
					if (textLines[i].Length == 0)
						textLines[i] = "\n";
			}

			MemoryStream arrayStream = new MemoryStream();
			BinaryWriter arrbinarystream = new BinaryWriter(arrayStream);

			// Every line is written into the same MemoryStream through one BinaryWriter, in line
			// order.
			for (int q = 0; q < textLines.Length; q++)
			{
				string data = textLines[q];
				// run collects characters in reverse line order. isenglish is the type of the
				// current non-space character and wasEnglish is the type of the previous one, and
				// a space leaves isenglish unchanged.
				string run = "";
				bool isenglish = false;
				bool wasEnglish = false;
				char[] temp = data.ToCharArray();
				byte[] arByte = null;
				// The walk goes from the last character to the first, and a run is flushed when
				// the type changes, before the current character is appended. Example: "سلام ab"
				// collects "ba" and writes it as "ab" at the space. The space is flushed on
				// reaching م, and "مالس" is written unreversed at index 0.
				for (int i = (temp.Length - 1); i >= 0; i--)
				{
					// Logs each code unit in hex through MPosDebug, once per character.
					MPosDebug.WriteLine("UnicodeToIranforEng : Chr_Send[" + i.ToString() + "] = " + String.Format("0x{0:X}", (uint)temp[i]));
					if (temp[i] != ' ')
					{
						if (isEnglish(temp[i]))
						{
							isenglish = true;
							// A switch from non-English to English writes the collected run as it
							// is. At a line's last character run is still empty, so an empty array
							// is written.
							if (!wasEnglish)
								arByte = getFarsiEncodingBytes(run, false);
						}
						else
						{
							// A switch from English to non-English writes the English run reversed
							// back to its left-to-right order.
							isenglish = false;
							if (wasEnglish)
								arByte = getFarsiEncodingBytes(run, true);
						}

						if (arByte != null)
						{
							arrbinarystream.Write(arByte);
							run = "";
						}
					}
					else if (temp[i] == ' ')
					{
						// At a space the scan moves left to the next non-space character. If that
						// character's type differs from the current one, the pending run is
						// flushed before the space is appended, so the space opens the next run.
						for (int j = i - 1; j >= 0; j--)
						{
							if (temp[j] != ' ')
							{
								if (!(isEnglish(temp[j]) == isenglish))
								{
									arByte = getFarsiEncodingBytes(run, isenglish);
									if (arByte != null)
									{
										arrbinarystream.Write(arByte);
										run = "";
									}
								}
								else
								{
									break;
								}
							}
						}
					}

					// Appending only after any flush keeps each character in exactly one run.
					// Because wasEnglish is set here, a space carries the type of the last
					// non-space character.
					run += temp[i].ToString();
					wasEnglish = isenglish;
					// At index 0 whatever remains is written, with English runs reversed back.
					if (i == 0)
					{
						if (isenglish)
							arByte = getFarsiEncodingBytes(run, true);
						else
							arByte = getFarsiEncodingBytes(run, false);
						if (arByte != null)
							arrbinarystream.Write(arByte);
					}
					// Clearing arByte stops a flushed array from being written a second time in a
					// later iteration where no new flush sets it.
					arByte = null;
				}
				// Writes '\n' between consecutive lines, but not after a line that was replaced by
				// "\n", since that line already produced its own newline byte. Nothing follows the
				// last line.
				if (q < textLines.Length - 1 && data != "\n")
					arrbinarystream.Write((byte)'\n');
			}

			// ToArray is taken before the writer is disposed.
			byte[] Data = arrayStream.ToArray();
			arrbinarystream.Dispose();
			return Data;
		}
	}
}
