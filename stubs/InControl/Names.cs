// Part of the InControl stand-in: turns enum names into the spaced names InControl shows ("LeftShift" -> "Left Shift").
using System.Text;

namespace InControl
{
	internal static class Names
	{
		internal static string Spaced(string name)
		{
			StringBuilder sb = new StringBuilder(name.Length + 4);
			for (int i = 0; i < name.Length; i++)
			{
				char c = name[i];
				bool boundary = i > 0 && ((char.IsUpper(c) && !char.IsUpper(name[i - 1]))
					|| (char.IsDigit(c) && !char.IsDigit(name[i - 1])));
				if (boundary)
					sb.Append(' ');
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
