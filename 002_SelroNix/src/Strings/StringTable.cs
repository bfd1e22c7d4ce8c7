/*
 * Supplies the library's fixed strings (a license template, XPaths, service paths and a public
 * key) from one byte array. The static constructor transforms the array in place once. After that,
 * each accessor returns its cached string, or on first use decodes its slice as UTF-8 and caches
 * the result.
 */
namespace Strings
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    internal class StringTable
    {
        /// <summary>
        /// The slices are contiguous, each offset being the previous offset plus length, e.g.
        /// 0+123=123, 123+17=140, 156+243=399.
        /// </summary>
        internal static byte[] encodedData;
        internal static string[] decodedCache;

        /// <summary>
        /// Reads length bytes starting at offset as UTF-8 and stores the string at index so later
        /// calls skip decoding. There is no locking, so two threads may both decode a slot, but
        /// both store equal strings.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            string value = System.Text.Encoding.UTF8.GetString(encodedData, offset, length);
            decodedCache[index] = value;
            return value;
        }

        public static string ExtendedLicenseTemplate()
        {
            return decodedCache[0] ?? Decode(0, 0, 123);
        }

        public static string AdditionalInfoXPath()
        {
            return decodedCache[1] ?? Decode(1, 123, 17);
        }

        public static string EmptyValue()
        {
            return decodedCache[2] ?? Decode(2, 140, 0);
        }

        public static string SignatureContainerXPath()
        {
            return decodedCache[3] ?? Decode(3, 140, 7);
        }

        public static string SignatureValueXPath()
        {
            return decodedCache[4] ?? Decode(4, 147, 9);
        }

        public static string PublicKeyXml()
        {
            // The largest slice covers bytes 156 to 398 and ends where FeedbackServicePath's slice
            // starts, at 399.
            return decodedCache[5] ?? Decode(5, 156, 243);
        }

        public static string FeedbackServicePath()
        {
            return decodedCache[6] ?? Decode(6, 399, 18);
        }

        public static string FreewareType()
        {
            return decodedCache[7] ?? Decode(7, 417, 8);
        }

        public static string LicensingServicePath()
        {
            return decodedCache[8] ?? Decode(8, 425, 19);
        }

        static StringTable()
        {
            // Nine slots match the nine accessors, and each accessor's index must be below 9 or
            // Decode throws IndexOutOfRangeException.
            decodedCache = new string[9];
            encodedData = new byte[] { 150, 199, 193, 202, 203, 193, 223, 200, 156, 159, 197, 204, 199, 206, 200, 155, 193, 136, 197, 133, 145, 218, 209, 220, 219, 223, 142, 141, 194, 206, 196, 208, 180, 240, 184, 244, 178, 160, 248, 244, 242, 230, 190, 189, 246, 245, 235, 225, 239, 248, 236, 167, 229, 174, 225, 161, 189, 227, 226, 254, 242, 226, 247, 225, 212, 215, 158, 140, 156, 156, 133, 130, 140, 221, 155, 211, 155, 219, 203, 147, 159, 137, 139, 144, 145, 145, 194, 193, 129, 154, 151, 159, 151, 131, 129, 135, 175, 245, 179, 253, 179, 243, 227, 190, 171, 164, 174, 160, 178, 178, 182, 160, 228, 231, 247, 181, 183, 188, 185, 179, 161, 182, 238, 189, 191, 180, 177, 187, 89, 78, 7, 90, 71, 72, 66, 76, 86, 86, 82, 68, 74, 78, 71, 64, 84, 72, 93, 74, 87, 88, 82, 92, 70, 70, 66, 84, 10, 101, 103, 116, 65, 110, 113, 95, 111, 99, 121, 104, 60, 63, 77, 110, 98, 114, 104, 112, 105, 37, 96, 119, 44, 71, 112, 116, 124, 42, 96, 119, 69, 113, 39, 66, 95, 5, 34, 26, 86, 0, 15, 32, 55, 86, 47, 81, 18, 61, 46, 87, 63, 77, 45, 21, 4, 20, 44, 5, 64, 50, 60, 31, 39, 34, 46, 26, 39, 126, 43, 37, 38, 7, 2, 14, 58, 21, 53, 8, 114, 48, 32, 8, 9, 105, 43, 48, 52, 18, 16, 8, 96, 24, 18, 48, 35, 45, 63, 49, 156, 251, 158, 239, 158, 225, 230, 193, 232, 240, 150, 199, 235, 229, 232, 230, 192, 248, 213, 252, 198, 142, 202, 229, 213, 214, 254, 201, 207, 246, 252, 209, 235, 160, 190, 176, 223, 224, 229, 189, 192, 239, 239, 237, 181, 247, 213, 200, 203, 254, 179, 246, 243, 180, 200, 244, 196, 234, 200, 225, 185, 205, 209, 230, 184, 153, 176, 129, 166, 154, 216, 218, 205, 134, 164, 185, 201, 174, 146, 172, 155, 181, 139, 151, 152, 175, 144, 170, 194, 163, 201, 151, 206, 202, 200, 218, 135, 164, 172, 188, 162, 186, 191, 243, 254, 134, 184, 177, 169, 169, 161, 171, 174, 229, 153, 136, 159, 157, 224, 242, 151, 171, 160, 190, 184, 178, 186, 161, 20, 23, 7, 123, 125, 110, 103, 72, 91, 117, 65, 77, 83, 66, 26, 10, 123, 107, 113, 22, 88, 90, 89, 89, 80, 82, 83, 90, 24, 86, 71, 88, 114, 77, 122, 108, 107, 120, 109, 127, 103, 44, 65, 81, 79, 40, 104, 108, 121, 126, 118, 106, 119, 113, 123, 51, 115, 96, 125, 105 };
            for (int i = 0; i < encodedData.Length; i++)
            {
                // XORs each byte with its position and with 170, so the result depends on where
                // the byte sits. The cast keeps only the low 8 bits, so position 300 acts as 300 &
                // 255 = 44. Being in the static constructor, this runs once, before any accessor.
                encodedData[i] = (byte)(encodedData[i] ^ i ^ 170);
            }
        }
    }
}
