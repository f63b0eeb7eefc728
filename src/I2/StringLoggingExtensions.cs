/*
 * Wraps strings in Unity rich-text tags for colored, sized, bold or italic log output, and the
 * calls chain, so "x".Bold().Colored("red") gives <color=red><b>x</b></color>.
 */
using UnityEngine;

namespace I2
{
    public static class StringLoggingExtensions
    {
        public static string Colored(this string message, Colors color)
        {
            // The Colors value goes into the tag through its string form.
            return string.Format("<color={0}>{1}</color>", color, message);
        }

        public static string Colored(this string message, string colorCode)
        {
            return string.Format("<color={0}>{1}</color>", colorCode, message);
        }

        public static string Sized(this string message, int size)
        {
            return string.Format("<size={0}>{1}</size>", size, message);
        }

        public static string Bold(this string message)
        {
            return string.Format("<b>{0}</b>", message);
        }

        public static string Italics(this string message)
        {
            return string.Format("<i>{0}</i>", message);
        }
    }
}
