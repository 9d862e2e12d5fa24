// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// appending a number's digits to a StringBuilder without making a string.
using System.Text;

namespace LGSE.Helpers
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendWithoutGarbage(this StringBuilder builder, int number)
        {
            long value = number;
            if (value < 0)
            {
                builder.Append('-');
                value = -value;
            }
            long place = 1;
            while (place * 10 <= value)
            {
                place *= 10;
            }
            for (; place > 0; place /= 10)
            {
                builder.Append((char)('0' + value / place % 10));
            }
            return builder;
        }
    }
}
