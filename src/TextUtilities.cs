/*
 * Extension methods on strings, chars and byte arrays that filter, reformat and test text. The
 * remove and replace helpers share one lazy-copy scan: they make one pass and allocate a
 * StringBuilder only at the first character that changes, copying the untouched prefix first, so
 * input needing no change comes back as the same instance. HTML escaping runs through the generic
 * Replace with the static htmldict table, and IsPunctuation1 builds on IsClosingBracket. The
 * format checks each run one anchored regex, and htmldict is the only state kept.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Globalization;

namespace CommonCS {
	public static class TextUtilities {
		/// <summary>
		/// Table used by ReplaceHTMLChar and ReplaceHTMLChars, mapping each listed char to its
		/// named entity; any char not in it passes through unchanged.
		/// </summary>
		static readonly Dictionary<char, string> htmldict = new Dictionary<char, string> { { '<', "&lt;" }, { '>', "&gt;" }, { '&', "&amp;" }, { '"', "&quot;" }, { '˜', "&tilde;" }, { 'ˆ', "&circ;" } };
		/// <summary>
		/// 指定した文字を削除する
		/// </summary>
		/// <param name="s">元の文字列</param>
		/// <param name="chars">削除する文字の集まり</param>
		/// <returns>削除後の文字列</returns>
		public static string RemoveChars(this string s, string chars) {
			// Stays null until the first removed char; count is the index of the current char, so
			// at that point s[0..count) is the kept prefix. Example: s "ab-c" with chars "-": at
			// count 2 the builder gets "ab", then "c" is appended, giving "abc".
			StringBuilder sb = null;
			int count = 0;
			foreach (char c in s) {
				if (chars.IndexOf(c) >= 0) {
					if (sb == null) {
						sb = new StringBuilder(s.Length);
						if (count > 0) {
							sb.Append(s, 0, count);
						}
					}
				}
				else {
					if (sb != null) {
						sb.Append(c);
					}
				}
				count++;
			}
			// No match means no builder was made, so the original instance is returned without
			// copying.
			if (sb != null) {
				return sb.ToString();
			}
			return s;
		}
		/// <summary>
		/// 空白文字を削除する
		/// </summary>
		/// <param name="s">元の文字列</param>
		/// <returns>削除後の文字列</returns>
		public static string RemoveWhiteSpaces(this string s) {
			// Same lazy-copy scan as RemoveChars, tested with char.IsWhiteSpace, so tabs, line
			// breaks and Unicode spaces are dropped too.
			StringBuilder sb = null;
			int count = 0;
			foreach (char c in s) {
				if (char.IsWhiteSpace(c)) {
					if (sb == null) {
						sb = new StringBuilder(s.Length);
						if (count > 0) {
							sb.Append(s, 0, count);
						}
					}
				}
				else {
					if (sb != null) {
						sb.Append(c);
					}
				}
				count++;
			}
			if (sb != null) {
				return sb.ToString();
			}
			return s;
		}
		/// <summary>
		/// 文字が句読点かどうか
		/// </summary>
		/// <param name="ch">文字</param>
		/// <returns>判定の結果</returns>
		public static bool IsPunctuation1(this char ch) {
			// かっこ終わり等は最初正規表現の\pPを使っていたが、これはジャストシステムの行末禁則の終始カッコをちょっと超えた
			// (正規表現では「終始カッコ」＋に該当。スペースも含む)になってしまったので、明確に","、".",":",";","!","?"などだけに改定した。
			return ch == '.' || ch == ',' || ch == ';' || ch == '!' || ch == '?' ||
				ch == ':' || ch.IsClosingBracket();
		}
		public static bool IsQuote(this char ch) {
			return ch == '\"';
		}
		public static bool IsOpeningBracket(this char ch) {
			return ch == '(' || ch == '[' || ch == '{' || ch == '<';
		}
		public static bool IsClosingBracket(this char ch) {
			return ch == ')' || ch == ']' || ch == '}' || ch == '>';
		}
		public static bool IsOtherNoSpacecharacter(this char ch) {
			return ch == '/' || ch == '\\';
		}
		public static bool IsLegalURLChar(this char ch) {
			// char.IsLetterOrDigit also lets non-ASCII letters and digits through, along with the
			// listed symbols.
			return char.IsLetterOrDigit(ch) || "$-_.+!*'(),/\\%:".Contains(ch);
		}
		/// <summary>
		/// タグを消す
		/// </summary>
		/// <param name="s">入力文字列</param>
		/// <returns>出力文字列</returns>
		public static string RemoveAllTags(this string s) {
			// コード 1.1.3 2016/05/24
			StringBuilder sb = new StringBuilder(s.Length);
			// Depth of unclosed '<', so nested brackets are skipped as a whole and text is kept
			// only at depth zero. Example: "a<b<c>d>e" gives "ae". A stray '>' is clamped back to
			// zero and dropped, and everything after an unclosed '<' is dropped.
			int level = 0;
			foreach (char ch in s) {
				if (ch == '<') {
					level++;
				}
				else if (ch == '>') {
					level--;
					if (level < 0) {
						level = 0;
					}
				}
				else if (level == 0) {
					sb.Append(ch);
				}
			}
			return sb.ToString();
		}
		/// <summary>
		/// 文字列が空であるかもしくは空白文字だけであるかどうかを調べる
		/// </summary>
		/// <param name="s">調べる文字列</param>
		/// <returns>空または空白文字ならtrue</returns>
		public static bool IsNullOrWhiteSpace(this string s) {
			// Trim strips leading and trailing whitespace, so a string of only whitespace becomes
			// empty and counts as blank.
			return string.IsNullOrEmpty(s) || string.IsNullOrEmpty(s.Trim());
		}
		/// <summary>
		/// 文字列が空であるかどうかを調べる
		/// </summary>
		/// <param name="s">調べる文字列</param>
		/// <returns>空ならtrue</returns>
		public static bool IsNullOrEmpty(this string s) {
			return string.IsNullOrEmpty(s);
		}
		/// <summary>
		/// 正規表現パターンを使う
		/// </summary>
		/// <param name="s">検索する文字列</param>
		/// <param name="regex">正規表現パターン</param>
		/// <returns>検索して見つかった文字列</returns>
		public static List<string> RegexMatch(this string s, Regex regex) {
			// Collects capture groups 1 and up from the first match only; group 0, the whole
			// match, is skipped. No match, or any exception thrown by Match, gives an empty list.
			List<string> results = new List<string>();
			try {
				Match m = regex.Match(s);
				if (m.Success) {
					for (int i = 1; i < m.Groups.Count; i++) {
						results.Add(m.Groups[i].Value);
					}
				}
			}
			catch (Exception) {
			}
			return results;
		}
		public static List<string> RegexMatch(this string s, string pattern) {
			// A new case-insensitive Regex is built on every call.
			return RegexMatch(s, new Regex(pattern, RegexOptions.IgnoreCase));
		}
		public static Color ToColor(this string hex) {
			// 2016/11/07
			hex = hex.RemoveWhiteSpaces().TrimStart('#');
			byte alpha = 255;
			byte red = 255;
			byte green = 255;
			byte blue = 255;
			int leading = 0;
			NumberStyles ns = NumberStyles.HexNumber;
			if (hex.Length == 8) {
				alpha = byte.Parse(hex.Substring(0, leading + 2), ns);
				alpha = alpha.Limit<byte>(0, 255);
				leading += 2;
			}
			red = byte.Parse(hex.Substring(leading, 2), ns).Limit<byte>(0, 255);
			green = byte.Parse(hex.Substring(leading + 2, 2), ns).Limit<byte>(0, 255);
			blue = byte.Parse(hex.Substring(leading + 4, 2), ns).Limit<byte>(0, 255);
			return Color.FromArgb(alpha, red, green, blue);
		}

		/// <summary>
		/// 英単語の折り返し処理。
		/// </summary>
		/// <param name="s">対象文字列</param>
		/// <param name="lineWidth">左端から右オーバーフロー限界まで並べられる最大文字数</param>
		/// <returns>折り返し処理した文字列</returns>
		public static string Wrap(this string s, int lineWidth) {
			// Runs of whitespace collapse: each word is written followed by one space, and lineLength
			// is the width of the current line including those spaces. A newline goes before any word but
			// a line's first whose width plus its space would pass lineWidth. Example: "aa bb cc" at
			// width 6: "aa " and "bb " reach 6, "cc " would make 9, so the result is "aa bb \ncc ".
			string[] list = s.Split(new[] { ' ', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			int lineLength = 0;
			StringBuilder sb = new StringBuilder();
			foreach (string word in list) {
				if (lineLength > 0 && lineLength + word.Length + 1 > lineWidth) {
					sb.Append('\n');
					lineLength = 0;
				}
				sb.Append(word);
				sb.Append(' ');
				lineLength += word.Length + 1;
			}
			return sb.ToString();
		}
		/// <summary>
		/// 番号だけの文字列を序数表示にする
		/// </summary>
		/// <param name="s">数値表示の文字列</param>
		/// <returns>序数表示の文字列</returns>
		public static string Number1St2nd3rd(this string s) {
			// Only whole numbers from 0 to 999999 are converted; negatives, larger values and
			// non-numbers return s unchanged.
			int n = -1;
			if (int.TryParse(s, out n)) {
				if (n >= 0 && n < 1000000) {
					int lastDigit = n % 10;
					string suffix = "th";
					int lastTwoDigits = n % 100;
					// Last two digits of 11 to 13 always take "th". Example: 112 ends in 12 and gives
					// "112th", while 122 ends in 2 and gives "122nd".
					if (lastTwoDigits < 11 || lastTwoDigits > 13) {
						switch (lastDigit) {
						case 1:
							suffix = "st";
							break;
						case 2:
							suffix = "nd";
							break;
						case 3:
							suffix = "rd";
							break;
						}
					}
					// The parsed value is written back, so "007" gives "7th".
					return n + suffix;
				}
			}
			return s;
		}
		/// <summary>
		/// 英単語の折り返し処理、中縫いハイフン処理で使う準備
		/// </summary>
		/// <param name="s">対象文字列</param>
		/// <returns>準備した文字列</returns>
		public static List<string> SplitForWrap(this string s) {
			// Each word keeps the first whitespace char after it, further whitespace in the same
			// run is dropped, and a final word with no whitespace after it is added as is.
			// Example: "ab  cd" gives "ab " and "cd". Leading whitespace gives a one-char entry,
			// since prech starts as '\0', which is not whitespace.
			List<string> words = new List<string>();
			StringBuilder sb = new StringBuilder();
			char prech = '\0';
			foreach (char ch in s) {
				if (!char.IsWhiteSpace(ch)) {
					sb.Append(ch);
				}
				else if (!char.IsWhiteSpace(prech)) {
					sb.Append(ch);
					words.Add(sb.ToString());
					sb.Length = 0;
				}
				prech = ch;
			}
			if (sb.Length > 0) {
				words.Add(sb.ToString());
				sb.Length = 0;
			}
			return words;
		}
		/// <summary>
		/// 文字を置き換える
		/// </summary>
		/// <param name="s">元の文字列</param>
		/// <param name="dict">置き換えを定義したハッシュ</param>
		/// <returns>置き換え後の文字列</returns>
		public static string Replace(this string s, Dictionary<char, string> dict) {
			// Same lazy-copy scan as RemoveChars, except a matching char is replaced by its dict
			// string, which may be longer than one char or empty.
			StringBuilder sb = null;
			int count = 0;
			foreach (char ch in s) {
				if (dict.ContainsKey(ch)) {
					if (sb == null) {
						sb = new StringBuilder(s.Length);
						if (count > 0) {
							sb.Append(s, 0, count);
						}
					}
					sb.Append(dict[ch]);
				}
				else {
					if (sb != null) {
						sb.Append(ch);
					}
				}
				count++;
			}
			if (sb != null) {
				return sb.ToString();
			}
			return s;
		}
		/// <summary>
		/// HTMLの特殊文字を実体参照に置き換える
		/// </summary>
		/// <param name="ch">元の文字</param>
		/// <returns>置き換え後の文字列</returns>
		public static string ReplaceHTMLChar(this char ch) {
			if (htmldict.ContainsKey(ch)) {
				return htmldict[ch];
			}
			return new string(ch, 1);
		}
		/// <summary>
		/// 文字列中のHTMLの特殊文字を実体参照に置き換える
		/// </summary>
		/// <param name="s">元の文字列</param>
		/// <returns>置き換え後の文字列</returns>
		public static string ReplaceHTMLChars(this string s) {
			return s.Replace(htmldict);
		}
		/// <summary>
		/// 丸括弧でくくる
		/// </summary>
		/// <param name="s">元の文字列</param>
		/// <returns>丸括弧でくくったもの</returns>
		public static string InParentheses(this string s) {
			return "(" + s + ")";
		}
		/// <summary>
		/// 名前を頭文字のイニシャルにする
		/// </summary>
		/// <param name="s">元の名前</param>
		/// <returns>イニシャルにしたもの</returns>
		public static string ToInitial(this string s) {
			if (string.IsNullOrEmpty(s)) {
				return string.Empty;
			}
			// Only the first char is used, upper-cased with the current culture and followed by a
			// dot: "smith" gives "S.".
			return s.Substring(0, 1).ToUpper() + ".";
		}
		/// <summary>
		/// E-mailアドレスの書式が正しいかどうかを調べる
		/// </summary>
		/// <param name="s">E-mailアドレス</param>
		/// <returns>書式が正しければtrue</returns>
		public static bool IsValidEmail(this string s) {
			// Built on every call. The local part is word chars, '-' and '.'; the domain is dotted
			// labels or a bracketed dotted-number prefix, ending in 2 to 4 letters or 1 to 3
			// digits, with an optional closing ']'.
			Regex ValidateEmail = new Regex(@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)" +
				@"|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
			return ValidateEmail.IsMatch(s);
		}
		/// <summary>
		/// ファイル名に使用できない文字が使用されているかを調べる
		/// 使用できる文字は半角英数字、半角アンダースコア ( _ )、空白、半角ハイフン ( - ) だけである。
		/// </summary>
		/// <param name="s">ファイル名</param>
		public static bool IsValidFileName(this string s) {
			// '+' needs at least one char, so an empty string fails; \s admits any whitespace,
			// while letters are limited to ASCII.
			return Regex.IsMatch(s, @"^[a-zA-Z0-9_\s-]+$");
		}
		/// <summary>
		/// URL文字列の書式が正しいかどうかを調べる
		/// </summary>
		/// <param name="s">URL文字列</param>
		/// <returns>書式が正しければtrue</returns>
		public static bool IsValidURL(this string s) {
			// Matched case-sensitively, so the host and path classes take only lowercase letters.
			// Optional user info ending in '@', then a dotted-number host or dotted labels ending
			// in a 2-to-6-letter label, an optional port of up to four digits and an optional
			// path.
			string pattern = @"^(([0-9a-z_!~*'().&=+$%-]+: )?[0-9a-z_!~*'().&=+$%-]+@)?" +
				@"(([0-9]{1,3}\.){3}[0-9]{1,3}" +
				@"|([0-9a-z_!~*'()-]+\.)*([0-9a-z][0-9a-z-]{0,61})?[0-9a-z]\.[a-z]{2,6})" +
				@"(:[0-9]{1,4})?((/?)|" +
				@"(/[0-9a-z_!~*'().;?:@&=+$,%#-]+)+/?)$";
			return Regex.IsMatch(s, pattern);
		}
		/// <summary>
		/// 二つのテキストを比較して、最初に相違い文字が現れるインデクスを返す
		/// 長さだけが異なる場合は短い方の長さを、相違なければ-1を返す
		/// </summary>
		/// <param name="s">元の文字列</param>
		/// <param name="s1">比べる文字列</param>
		public static int FindFirstDifferentChar(this string s, string s1) {
			// Compares only up to the shorter length; if that prefix matches, the shorter length
			// is the first differing index. Example: "abc" and "abd" give 2, "ab" and "abc" give
			// 2, equal strings give -1.
			for (int i = 0; i < s.Length && i < s1.Length; i++) {
				if (s[i] != s1[i]) {
					return i;
				}
			}
			if (s.Length != s1.Length) {
				return Math.Min(s.Length, s1.Length);
			}
			return -1;
		}
		public static string ToFirstUpper(this string s) {
			// s[0] is read directly, so the string must not be empty.
			return char.ToUpper(s[0]) + s.Substring(1);
		}
		public static string ToFirstLower(this string s) {
			return char.ToLower(s[0]) + s.Substring(1);
		}
		public static byte[] ToBytes(this string s) {
			return Encoding.UTF8.GetBytes(s);
		}
		/// <summary>
		/// バイナリデータを表示可能にする
		/// バイナリのゼロは空白に置き換える
		/// </summary>
		/// <param name="data">バイナリ</param>
		/// <returns>表示可能な文字列</returns>
		public static string VisualizeData(this byte[] data) {
			// Decodes as UTF-8 and replaces every NUL char with a space so the result can be shown
			// as text.
			return new string(Encoding.UTF8.GetChars(data).Select((ch) => (ch == 0) ? ' ' : ch).ToArray());
		}
		/// <summary>
		/// 長い文字列の末尾の指定された文字列長だけにクロップする
		/// </summary>
		/// <param name="s">対象の長い文字列</param>
		/// <param name="maxlen">末尾の文字列長</param>
		public static string Crop(this string s, int maxlen) {
			// Keeps the last maxlen chars. Example: "abcdef" with maxlen 4 gives "cdef".
			if (s.Length > maxlen) {
				return s.Substring(s.Length - maxlen, maxlen);
			}
			return s;
		}
	}
}
