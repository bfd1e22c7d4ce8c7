/*
 * Formats byte counts for display, percent-encodes and decodes UTF-8 text, and masks sensitive
 * elements in configuration text. EncodeUri turns text into UTF-8 bytes and escapes each byte
 * outside an allowed set as the PercentSign resource plus two uppercase hex digits from ToHex.
 * DecodeUri reverses this by gathering raw bytes and bytes parsed by ParseHexByte, then decoding
 * them as UTF-8.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

public static class TextEncoding
{
    /// <summary>
    /// Picks the largest unit whose rounded value is above zero. For example, 600000 bytes is 0.57
    /// MB, which rounds to 1, so megabytes are shown; 512 bytes is 0.5 KB, which Math.Round takes
    /// to 0, so plain bytes are shown. Negative input always falls through to bytes.
    /// </summary>
    public static string FormatByteSize(this int bytes)
    {
        double kilobytes = bytes / 1024d;
        double roundedKilobytes = Math.Round(kilobytes);
        double megabytes = kilobytes / 1024d;
        double roundedMegabytes = Math.Round(megabytes);
        double gigabytes = megabytes / 1024d;
        double roundedGigabytes = Math.Round(gigabytes);

        if (roundedGigabytes > 0d)
            return gigabytes.ToString(Resources.LogStrings.TwoDecimalsFormat()) + Resources.LogStrings.GigabytesSuffix();
        if (roundedMegabytes > 0d)
            return megabytes.ToString(Resources.LogStrings.TwoDecimalsFormat()) + Resources.LogStrings.MegabytesSuffix();
        if (roundedKilobytes > 0d)
            return kilobytes.ToString(Resources.LogStrings.OneDecimalFormat()) + Resources.LogStrings.KilobytesSuffix();
        return bytes.ToString(Resources.LogStrings.WholeNumberFormat()) + Resources.LogStrings.BytesSuffix();
    }

    public static string EncodeUriComponent(string text)
    {
        return EncodeUri(text, true);
    }

    public static string DecodeUriComponent(string text)
    {
        return DecodeUri(text);
    }

    public static string DecodeUri(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        // Each char yields at most one byte, so text.Length bytes always suffice.
        byte[] bytes = new byte[text.Length];
        int length = 0;
        int index = 0;
        while (index < text.Length)
        {
            char ch = text[index];
            // Chars above 0xFF cannot fit in one byte and throw; chars 0x80 to 0xFF pass through
            // as raw bytes.
            if ((ch & 0xFF00) != 0)
                throw new Exception(string.Format(Resources.LogStrings.UndecodableCharacterFormat(), index, (uint)ch, text));

            if (ch != '%')
            {
                bytes[length] = (byte)ch;
            }
            else
            {
                bytes[length] = ParseHexByte(text, index + 1);
                index += 2;
            }
            index++;
            length++;
        }
        // Trims to the bytes actually written before decoding. For example, %C3%A9 gives bytes C3
        // A9, which UTF-8 decodes to é.
        Array.Resize(ref bytes, length);
        return Encoding.UTF8.GetString(bytes);
    }

    public static string EncodeUri(string text, bool component)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        StringBuilder builder = new StringBuilder();
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        foreach (byte value in bytes)
        {
            if (IsUnescaped(value, component))
                builder.Append((char)value);
            else
                builder.Append(Resources.LogStrings.PercentSign()).Append(ToHex(value));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Letters, digits, ! $ and _ always stay as they are. Component mode also keeps ' ( ) * , - .
    /// but escapes + and /, while the other mode keeps the whole range ' to /. Every non-ASCII byte
    /// is escaped.
    /// </summary>
    private static bool IsUnescaped(byte value, bool component)
    {
        if ((value >= 'A' && value <= 'Z') || (value >= 'a' && value <= 'z') || (value >= '0' && value <= '9'))
            return true;
        if (value == '!' || value == '$' || value == '_')
            return true;
        if (component)
            return (value >= '\'' && value <= '*') || (value >= ',' && value <= '.');
        return value >= '\'' && value <= '/';
    }

    private static string ToHex(byte value)
    {
        return ToHex(value, false);
    }

    private static string ToHex(byte value, bool lowerCase)
    {
        // Adding 55 maps nibbles 10 to 15 onto 'A' to 'F', and adding 87 maps them onto 'a' to
        // 'f'. For example, 0xC3 gives 'C' then '3'.
        int letterOffset = lowerCase ? 87 : 55;
        char[] chars = new char[2];
        byte nibble = (byte)(value >> 4);
        chars[0] = (char)(nibble > 9 ? nibble + letterOffset : nibble + '0');
        nibble = (byte)(value & 15);
        chars[1] = (char)(nibble > 9 ? nibble + letterOffset : nibble + '0');
        return new string(chars);
    }

    /// <summary>
    /// Needs two chars at index, so an escape cut off at the end throws. The low digit is parsed
    /// first and the high digit is ORed in, shifted four bits; for example, "A9" gives 9 |
    /// 10&lt;&lt;4 = 0xA9.
    /// </summary>
    private static byte ParseHexByte(string text, int index)
    {
        if (text.Length < index + 2)
            throw new Exception(string.Format(Resources.LogStrings.BadEscapeFormat(), index, text));

        char high = text[index];
        char low = text[index + 1];
        byte result;

        if (low >= '0' && low <= '9')
            result = (byte)(low - '0');
        else if (low >= 'A' && low <= 'F')
            result = (byte)(low - 55);
        else if (low >= 'a' && low <= 'f')
            result = (byte)(low - 87);
        else
            throw new Exception(string.Format(Resources.LogStrings.BadEscapeFormat(), index, text));

        if (high >= '0' && high <= '9')
            result |= (byte)((high - '0') << 4);
        else if (high >= 'A' && high <= 'F')
            result |= (byte)((high - 55) << 4);
        else if (high >= 'a' && high <= 'f')
            result |= (byte)((high - 87) << 4);
        else
            throw new Exception(string.Format(Resources.LogStrings.BadEscapeFormat(), index, text));

        return result;
    }

    public static string MaskSensitiveData(string text)
    {
        string[] keys =
        {
            Resources.LogStrings.PasswordElement(),
            Resources.LogStrings.RefreshTokenElement(),
            Resources.LogStrings.PrivateKeyPasswordElement(),
            Resources.LogStrings.ClientIdElement(),
            Resources.LogStrings.PublicKeyFingerprintsElement(),
            Resources.LogStrings.PrivateKeyFileElement()
        };

        // Each element name goes into a resource regex pattern, and every match is replaced with
        // the mask text. Keys apply in order, each pass working on the previous result.
        foreach (string key in keys)
        {
            string pattern = string.Format(Resources.LogStrings.ElementTextPatternFormat(), key);
            Regex regex = new Regex(pattern);
            text = regex.Replace(text, Resources.LogStrings.MaskText());
        }
        return text;
    }
}
