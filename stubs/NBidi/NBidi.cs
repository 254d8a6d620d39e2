// Stand-in for NBidi (Unicode bidi reordering library): logical-order Persian/Arabic text to visual (left-to-right drawn) order.
using System.Text;

namespace NBidi
{
	public static class NBidi
	{
		private const int N = 0, L = 1, R = 2, EN = 3;

		public static string LogicalToVisual(string Text)
		{
			if (string.IsNullOrEmpty(Text))
				return Text;
			string[] lines = Text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				bool cr = line.EndsWith("\r");
				lines[i] = ReorderLine(cr ? line.Substring(0, line.Length - 1) : line) + (cr ? "\r" : string.Empty);
			}
			return string.Join("\n", lines);
		}

		/// <summary>
		/// Only these four classes are told apart here, unlike the full Unicode bidi algorithm:
		/// Arabic-Indic digits count as European numbers, and explicit embedding or override marks
		/// fall to N, so they change nothing.
		/// </summary>
		private static int Classify(char C)
		{
			if ((C >= '0' && C <= '9') || (C >= '\u0660' && C <= '\u0669') || (C >= '\u06F0' && C <= '\u06F9'))
				return EN;
			if ((C >= '\u0590' && C <= '\u08FF') || (C >= '\uFB1D' && C <= '\uFDFF') || (C >= '\uFE70' && C <= '\uFEFE'))
				return R;
			return char.IsLetter(C) ? L : N;
		}

		private static bool IsMark(char C)
		{
			return (C >= '\u064B' && C <= '\u065F') || C == '\u0670' || (C >= '\u06D6' && C <= '\u06ED') || (C >= '\u0591' && C <= '\u05C7');
		}

		private static string ReorderLine(string Line)
		{
			int n = Line.Length;
			int[] type = new int[n];
			for (int i = 0; i < n; i++)
				type[i] = IsMark(Line[i]) && i > 0 ? type[i - 1] : Classify(Line[i]);
			for (int i = 1; i < n - 1; i++)
				if (type[i] == N && type[i - 1] == EN && type[i + 1] == EN && ".,:/\u066B\u066C".IndexOf(Line[i]) >= 0)
					type[i] = EN;
			int baseLevel = 0;
			for (int i = 0; i < n; i++)
				if (type[i] == L || type[i] == R)
				{
					baseLevel = type[i] == R ? 1 : 0;
					break;
				}
			int[] level = new int[n];
			int strong = baseLevel == 1 ? R : L;
			for (int i = 0; i < n; i++)
			{
				if (type[i] == L || type[i] == R)
					strong = type[i];
				if (type[i] == R)
					level[i] = 1;
				else if (type[i] == L)
					level[i] = baseLevel == 1 ? 2 : 0;
				else if (type[i] == EN)
					level[i] = baseLevel == 1 || strong == R ? 2 : 0;
			}
			for (int i = 0; i < n; i++)
			{
				if (type[i] != N)
					continue;
				int end = i;
				while (end < n && type[end] == N)
					end++;
				int before = i > 0 ? level[i - 1] : -1;
				int after = end < n ? level[end] : -1;
				int fill = baseLevel;
				if (baseLevel == 1 && before == 2 && after == 2)
					fill = 2;
				else if (baseLevel == 0 && before >= 1 && after >= 1)
					fill = 1;
				for (int j = i; j < end; j++)
					level[j] = fill;
				i = end - 1;
			}
			char[] chars = Line.ToCharArray();
			for (int i = 0; i < n; i++)
				if ((level[i] & 1) == 1)
					chars[i] = Mirror(chars[i]);
			for (int target = 2; target >= 1; target--)
			{
				for (int i = 0; i < n; i++)
				{
					if (level[i] < target)
						continue;
					int end = i;
					while (end < n && level[end] >= target)
						end++;
					System.Array.Reverse(chars, i, end - i);
					System.Array.Reverse(level, i, end - i);
					i = end - 1;
				}
			}
			return new string(chars);
		}

		/// <summary>
		/// Only these five bracket pairs are mirrored here, while the Unicode mirroring property
		/// covers many more characters.
		/// </summary>
		private static char Mirror(char C)
		{
			const string pairs = "()[]{}<>\u00AB\u00BB";
			int i = pairs.IndexOf(C);
			return i < 0 ? C : pairs[i ^ 1];
		}
	}
}
