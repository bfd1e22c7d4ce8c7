/*
 * Holds a packed table of text that is kept XOR-masked in a byte array and turned into strings on
 * demand. The first use of the type runs the static constructor, which unmasks every byte of
 * EncodedData in place. After that, any reader of the array, including code outside this class,
 * sees plain UTF-8 bytes. Each TextNN accessor returns its own slot in StringCache, or calls
 * Decode with a fixed byte offset and length to build the string and fill that slot. The slices
 * lie back to back, each offset being the previous offset plus the previous length, so the last
 * slice ends at byte 1409.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace App.Strings {
/// <summary>
/// The class has only static members, so this layout attribute governs no instance fields, and
/// removing or changing it does not alter how the table is read.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class ResourceStrings {
        /// <summary>
        /// Masked bytes of every string, stored one after another with no separators or length
        /// prefixes; only the offset and length pairs in the accessors below mark where one string
        /// stops and the next starts. Each stored byte equals the plain byte XOR the low eight bits
        /// of its own position XOR 0xAA. To append a string, mask its UTF-8 bytes with the
        /// positions they will occupy. Inserting or removing bytes in the middle shifts every later
        /// byte to a new position, so all later bytes must be re-masked and every later offset
        /// moved by the same amount.
        /// </summary>
        internal static byte[] EncodedData = {
            249, 196, 218, 221, 199, 193, 203, 141,
            199, 209, 210, 206, 212, 137, 135, 224,
            138, 254, 128, 255, 136, 156, 255, 140,
            246, 129, 245, 244, 205, 135, 201, 149,
            241, 186, 245, 169, 248, 244, 190, 240,
            172, 244, 247, 246, 168, 242, 244, 246,
            251, 253, 253, 183, 253, 240, 241, 241,
            251, 240, 245, 255, 229, 242, 186, 231,
            158, 141, 167, 153, 139, 129, 204, 129,
            139, 128, 133, 143, 149, 130, 202, 151,
            142, 157, 216, 156, 140, 141, 147, 143,
            134, 145, 158, 190, 189, 135, 157, 150,
            190, 190, 186, 172, 140, 160, 180, 161,
            160, 175, 144, 179, 169, 163, 177, 166,
            174, 149, 185, 180, 187, 179, 190, 177,
            128, 182, 183, 184, 165, 163, 177, 167,
            79, 79, 68, 71, 69, 120, 73, 79,
            113, 74, 84, 68, 74, 73, 79, 102,
            85, 75, 65, 75, 87, 88, 84, 73,
            22, 71, 88, 88, 69, 118, 86, 90,
            127, 127, 106, 125, 96, 76, 96, 98,
            113, 102, 67, 109, 105, 116, 97, 117,
            115, 120, 108, 108, 108, 122, 94, 114,
            106, 34, 100, 116, 110, 99, 86, 122,
            18, 59, 4, 12, 15, 28, 9, 77,
            16, 6, 7, 8, 21, 19, 1, 23,
            90, 2, 23, 12, 12, 95, 31, 18,
            2, 10, 80, 24, 24, 87, 27, 7,
            46, 46, 58, 105, 58, 32, 108, 62,
            39, 45, 36, 97, 51, 52, 100, 60,
            53, 46, 42, 121, 56, 58, 57, 57,
            48, 50, 51, 58, 120, 18, 38, 39,
            197, 217, 236, 192, 207, 195, 195, 202,
            231, 209, 210, 206, 212, 139, 132, 210,
            210, 210, 204, 209, 158, 209, 221, 208,
            215, 147, 146, 202, 134, 202, 150, 149,
            227, 229, 168, 239, 225, 227, 232, 232,
            240, 163, 162, 250, 183, 250, 166, 165,
            251, 247, 244, 235, 251, 254, 248, 228,
            178, 246, 232, 248, 229, 227, 231, 187,
            202, 188, 128, 136, 154, 207, 152, 130,
            194, 135, 143, 222, 132, 147, 138, 164,
            152, 148, 138, 141, 191, 157, 147, 143,
            134, 182, 130, 131, 153, 133, 216, 213,

            189, 163, 161, 189, 166, 239, 162, 172,
            175, 166, 224, 227, 160, 174, 168, 160,
            250, 234, 246, 169, 176, 184, 254, 253,
            187, 189, 240, 183, 185, 187, 176, 176,
            88, 11, 10, 74, 20, 115, 88, 72,
            79, 83, 124, 3, 6, 70, 72, 73,
            72, 94, 89, 93, 71, 31, 89, 69,
            91, 64, 68, 66, 24, 23, 99, 93,
            107, 127, 40, 125, 97, 47, 104, 98,
            61, 97, 116, 111, 85, 108, 109, 117,
            73, 112, 113, 105, 124, 107, 114, 82,
            100, 118, 98, 102, 100, 126, 96, 112,
            37, 29, 13, 27, 25, 29, 5, 25,
            7, 1, 20, 15, 52, 2, 10, 4,
            23, 30, 42, 28, 16, 30, 17, 24,
            17, 27, 21, 18, 29, 53, 27, 13,
            123, 25, 45, 36, 43, 34, 46, 40,
            48, 99, 96, 34, 46, 40, 45, 38,
            63, 29, 49, 53, 59, 26, 36, 52,
            33, 39, 35, 16, 53, 35, 61, 58,
            196, 239, 193, 200, 194, 192, 203, 141,
            175, 169, 204, 200, 213, 211, 242, 204,
            223, 204, 137, 253, 223, 203, 217, 238,
            215, 197, 213, 195, 223, 195, 205, 248,
            239, 248, 251, 232, 233, 234, 192, 226,
            229, 213, 233, 228, 241, 226, 246, 224,
            226, 254, 251, 236, 234, 246, 242, 250,
            188, 189, 190, 242, 249, 250, 228, 249,
            143, 159, 141, 141, 188, 138, 159, 153,
            141, 145, 133, 193, 149, 130, 136, 128,
            153, 143, 157, 157, 222, 146, 153, 142,
            129, 146, 151, 148, 133, 215, 220, 142,
            250, 182, 225, 233, 186, 160, 236, 182,
            243, 190, 255, 147, 163, 180, 176, 170,
            168, 190, 188, 249, 165, 239, 161, 253,
            189, 181, 240, 170, 231, 170, 250, 134,
            79, 71, 77, 74, 90, 74, 72, 13,
            79, 70, 83, 82, 71, 64, 65, 86,
            26, 83, 89, 74, 30, 93, 89, 88,
            92, 19, 66, 84, 69, 67, 91, 71,
            111, 111, 40, 125, 97, 47, 89, 125,
            81, 98, 102, 100, 84, 98, 119, 113,
            117, 105, 125, 57, 120, 112, 112, 121,
            119, 97, 62, 97, 100, 120, 115, 103,
            15, 24, 27, 43, 15, 29, 14, 25,
            12, 32, 1, 15, 5, 2, 8, 38,
            27, 21, 27, 28, 18, 19, 29, 31,
            23, 31, 57, 31, 16, 24, 6, 24,
            43, 63, 33, 38, 32, 9, 35, 63,
            23, 48, 37, 51, 21, 34, 40, 32,
            57, 47, 61, 61, 126, 54, 40, 56,
            63, 32, 112, 121, 103, 103, 100, 101,
            131, 139, 223, 192, 194, 195, 140, 207,
            199, 131, 210, 196, 213, 211, 203, 215,
            223, 223, 152, 205, 209, 159, 218, 210,
            222, 215, 213, 195, 150, 149, 225, 197,
            217, 234, 238, 236, 174, 221, 233, 254,
            246, 236, 242, 228, 164, 169, 230, 241,
            244, 200, 236, 248, 236, 235, 197, 248,
            225, 241, 228, 255, 216, 248, 218, 250,
            184, 142, 155, 157, 129, 157, 133, 131,
            133, 174, 133, 146, 149, 134, 131, 128,
            137, 191, 145, 152, 146, 144, 155, 190,
            157, 157, 131, 158, 154, 146, 181, 155,
            165, 191, 160, 172, 188, 239, 188, 191,
            173, 164, 178, 160, 171, 231, 173, 171,
            169, 175, 185, 183, 189, 186, 252, 180,
            161, 243, 177, 189, 164, 178, 181, 177,
            83, 11, 90, 92, 64, 65, 69, 67,
            69, 13, 0, 96, 68, 72, 86, 81,
            83, 85, 95, 23, 110, 77, 83, 90,
            64, 82, 93, 17, 69, 67, 85, 71,
            126, 110, 108, 39, 46, 121, 119, 61,
            127, 107, 116, 117, 118, 61, 43, 42,
            127, 120, 42, 52, 44, 44, 49, 47,
            33, 62, 33, 33, 46, 58, 33, 34,
            68, 8, 7, 4, 30, 26, 24, 8,
            79, 82, 78, 0, 11, 6, 30, 10,
            20, 26, 15, 10, 80, 28, 19, 16,
            93, 35, 2, 30, 17, 5, 21, 24,
            106, 56, 60, 38, 62, 42, 40, 14,
            42, 38, 35, 42, 102, 33, 43, 55,
            122, 46, 40, 61, 63, 43, 57, 125,
            55, 33, 34, 62, 36, 121, 16, 58,
            199, 202, 193, 199, 142, 250, 194, 197,
            195, 205, 196, 205, 195, 195, 225, 221,
            217, 222, 200, 205, 215, 208, 210, 249,
            221, 222, 209, 216, 216, 151, 225, 219,
            226, 234, 230, 237, 226, 234, 232, 200,
            250, 224, 229, 241, 242, 238, 235, 235,
            160, 187, 227, 169, 227, 202, 242, 245,
            243, 253, 244, 253, 243, 243, 180, 193,
            130, 153, 141, 136, 138, 170, 148, 142,
            135, 147, 148, 136, 137, 137, 202, 132,
            148, 146, 149, 152, 138, 150, 147, 147,
            173, 177, 187, 179, 187, 181, 179, 183,
            158, 137, 179, 249, 244, 255, 226, 238,
            225, 190, 224, 186, 247, 186, 139, 171,
            182, 162, 248, 170, 183, 177, 187, 177,
            183, 243, 178, 168, 162, 178, 248, 245,
            127, 127, 110, 4, 22, 15, 77, 67,
            70, 3, 117, 79, 79, 68, 75, 65,
            95, 27, 93, 87, 93, 80, 88, 84,
            92, 84, 67, 17, 87, 69, 81, 21,
            122, 110, 122, 100, 103, 123, 120, 104,
            102, 86, 110, 96, 100, 107, 97, 37,
            110, 116, 56, 106, 123, 122, 119, 61,
            101, 122, 100, 121, 127, 121, 52, 102,
            30, 25, 13, 8, 3, 58, 2, 12,
            0, 15, 5, 65, 18, 8, 68, 23,
            31, 26, 28, 89, 9, 22, 8, 21,
            27, 29, 80, 2, 2, 5, 17, 20,
            39, 30, 28, 15, 99, 126, 122, 109,
            39, 45, 35, 46, 34, 46, 42, 34,
            122, 43, 42, 54, 40, 54, 56, 56,
            54, 127, 112, 51, 35, 35, 116, 38,
            222, 217, 205, 200, 195, 143, 196, 204,
            209, 131, 207, 197, 194, 135, 200, 192,
            212, 220, 204, 209, 144, 246, 210, 203,
            211, 223, 217, 213, 150, 226, 224, 243,
            167, 179, 168, 237, 239, 251, 237, 196,
            236, 245, 225, 237, 239, 227, 164, 208,
            206, 221, 181, 161, 190, 251, 253, 233,
            243, 179, 241, 229, 182, 228, 224, 244,
            152, 159, 200, 134, 136, 207, 159, 153,
            144, 134, 129, 140, 163, 137, 128, 197,
            149, 157, 216, 138, 138, 141, 153, 156,
            159, 211, 130, 148, 151, 148, 156, 144,
            174, 235, 191, 160, 186, 167, 236, 182,

            242, 190, 224, 163, 191, 179, 161, 190,
            235, 166, 248, 181, 187, 185, 168, 253,
            166, 188, 240, 163, 179, 182, 176, 251,
            89
        };

        /// <summary>
        /// One slot per accessor, Text00 through Text81, which is 82 slots; a slot stays null until
        /// its accessor first runs. Growing the table means raising this size as well, or the new
        /// accessor's index falls outside the array and throws.
        /// </summary>
        internal static string[] StringCache = new string[82];

        /// <summary>
        /// The runtime runs this once per application domain, after the field initializers above
        /// and before any static member is used. Because of that ordering, neither Decode nor
        /// outside code ever sees masked bytes. The unmasking overwrites the array itself and keeps
        /// no copy of the masked form.
        /// </summary>
        static ResourceStrings() {
            // Covers the whole array, not just the bytes that some accessor reads, so the array's
            // length sets how far the unmasking goes.
            for (int i = 0; i < EncodedData.Length; i++) {
                // XOR undoes itself, so this single pass inverts the masking described on
                // EncodedData. The int index is XORed in full, and the byte cast then keeps only
                // its low eight bits, so the key repeats every 256 bytes. For example, at position
                // 300 the low byte is 0x2C, and 0x2C XOR 0xAA gives a key of 0x86. Running this
                // loop a second time would put the masked bytes back.
                EncodedData[i] = (byte)(EncodedData[i] ^ i ^ 0xaa);
            }
        }

        /// <summary>
        /// Reads bytes from the already unmasked array and caches the result under the caller's
        /// index. The length is a count of bytes, not characters, so a slice holding multi-byte
        /// UTF-8 characters yields a string shorter than its length. If offset plus length runs
        /// past the array, GetString throws ArgumentOutOfRangeException and the slot stays null.
        /// </summary>
        private static string Decode(int index, int offset, int length) {
            // The default UTF8 instance swaps malformed byte runs for U+FFFD instead of throwing.
            // A slice whose edges cut through a multi-byte character therefore returns replacement
            // characters rather than failing.
            string value = Encoding.UTF8.GetString(EncodedData, offset, length);
            // No lock guards this write. Two threads that both find the slot null each decode the
            // same bytes and store equal strings, and the later store replaces the earlier one.
            StringCache[index] = value;
            return value;
        }

        /// <summary>
        /// Every accessor follows the same pattern: the null-coalescing operator returns the cached
        /// string when one exists, and only a null slot leads to Decode. A decode therefore happens
        /// at most once per slot, except for the race noted in Decode. The first argument to Decode
        /// must match the slot read on the left, or the cache would be filled under a different
        /// index and this slot would be decoded on every call.
        /// </summary>
        public static string Text00() {
            // The first slice starts at byte 0 and spans 14 bytes, so the next accessor begins at
            // offset 14.
            return StringCache[0] ?? Decode(0, 0, 14);
        }

        public static string Text01() {
            return StringCache[1] ?? Decode(1, 14, 7);
        }

        public static string Text02() {
            return StringCache[2] ?? Decode(2, 21, 7);
        }

        public static string Text03() {
            return StringCache[3] ?? Decode(3, 28, 12);
        }

        /// <summary>
        /// A one-byte slice decodes to a single character only when that byte is below 0x80; a lone
        /// higher byte is not valid UTF-8 and comes back as U+FFFD.
        /// </summary>
        public static string Text04() {
            return StringCache[4] ?? Decode(4, 40, 1);
        }

        public static string Text05() {
            return StringCache[5] ?? Decode(5, 41, 14);
        }

        public static string Text06() {
            return StringCache[6] ?? Decode(6, 55, 11);
        }

        public static string Text07() {
            return StringCache[7] ?? Decode(7, 66, 22);
        }

        public static string Text08() {
            return StringCache[8] ?? Decode(8, 88, 5);
        }

        public static string Text09() {
            return StringCache[9] ?? Decode(9, 93, 10);
        }

        public static string Text10() {
            return StringCache[10] ?? Decode(10, 103, 14);
        }

        public static string Text11() {
            return StringCache[11] ?? Decode(11, 117, 13);
        }

        public static string Text12() {
            return StringCache[12] ?? Decode(12, 130, 10);
        }

        public static string Text13() {
            return StringCache[13] ?? Decode(13, 140, 12);
        }

        public static string Text14() {
            return StringCache[14] ?? Decode(14, 152, 5);
        }

        public static string Text15() {
            return StringCache[15] ?? Decode(15, 157, 5);
        }

        public static string Text16() {
            return StringCache[16] ?? Decode(16, 162, 8);
        }

        public static string Text17() {
            return StringCache[17] ?? Decode(17, 170, 5);
        }

        public static string Text18() {
            return StringCache[18] ?? Decode(18, 175, 11);
        }

        public static string Text19() {
            return StringCache[19] ?? Decode(19, 186, 7);
        }

        /// <summary>
        /// The offsets keep chaining here: 193 plus 60 gives 253, where Text21 starts.
        /// </summary>
        public static string Text20() {
            return StringCache[20] ?? Decode(20, 193, 60);
        }

        public static string Text21() {
            return StringCache[21] ?? Decode(21, 253, 11);
        }

        public static string Text22() {
            return StringCache[22] ?? Decode(22, 264, 68);
        }

        public static string Text23() {
            return StringCache[23] ?? Decode(23, 332, 8);
        }

        public static string Text24() {
            return StringCache[24] ?? Decode(24, 340, 5);
        }

        /// <summary>
        /// At 80 bytes this is the longest slice, and it ends at byte 425, where Text26 begins.
        /// </summary>
        public static string Text25() {
            return StringCache[25] ?? Decode(25, 345, 80);
        }

        public static string Text26() {
            return StringCache[26] ?? Decode(26, 425, 7);
        }

        public static string Text27() {
            return StringCache[27] ?? Decode(27, 432, 4);
        }

        public static string Text28() {
            return StringCache[28] ?? Decode(28, 436, 12);
        }

        public static string Text29() {
            return StringCache[29] ?? Decode(29, 448, 9);
        }

        public static string Text30() {
            return StringCache[30] ?? Decode(30, 457, 9);
        }

        public static string Text31() {
            return StringCache[31] ?? Decode(31, 466, 6);
        }

        public static string Text32() {
            return StringCache[32] ?? Decode(32, 472, 9);
        }

        public static string Text33() {
            return StringCache[33] ?? Decode(33, 481, 16);
        }

        public static string Text34() {
            return StringCache[34] ?? Decode(34, 497, 22);
        }

        /// <summary>
        /// A length of zero makes Decode return an empty string. That result is not null, so it is
        /// cached like any other, and later calls return it without decoding again.
        /// </summary>
        public static string Text35() {
            return StringCache[35] ?? Decode(35, 519, 0);
        }

        /// <summary>
        /// Starts at the same offset as Text35 because the slice before it used no bytes; the chain
        /// stays continuous, with 519 plus 1 giving 520 for Text37.
        /// </summary>
        public static string Text36() {
            return StringCache[36] ?? Decode(36, 519, 1);
        }

        public static string Text37() {
            return StringCache[37] ?? Decode(37, 520, 2);
        }

        public static string Text38() {
            return StringCache[38] ?? Decode(38, 522, 9);
        }

        public static string Text39() {
            return StringCache[39] ?? Decode(39, 531, 4);
        }

        public static string Text40() {
            return StringCache[40] ?? Decode(40, 535, 8);
        }

        public static string Text41() {
            return StringCache[41] ?? Decode(41, 543, 7);
        }

        public static string Text42() {
            return StringCache[42] ?? Decode(42, 550, 9);
        }

        public static string Text43() {
            return StringCache[43] ?? Decode(43, 559, 12);
        }

        public static string Text44() {
            return StringCache[44] ?? Decode(44, 571, 9);
        }

        public static string Text45() {
            return StringCache[45] ?? Decode(45, 580, 39);
        }

        public static string Text46() {
            return StringCache[46] ?? Decode(46, 619, 20);
        }

        public static string Text47() {
            return StringCache[47] ?? Decode(47, 639, 60);
        }

        public static string Text48() {
            return StringCache[48] ?? Decode(48, 699, 11);
        }

        public static string Text49() {
            return StringCache[49] ?? Decode(49, 710, 9);
        }

        public static string Text50() {
            return StringCache[50] ?? Decode(50, 719, 6);
        }

        public static string Text51() {
            return StringCache[51] ?? Decode(51, 725, 23);
        }

        public static string Text52() {
            return StringCache[52] ?? Decode(52, 748, 66);
        }

        public static string Text53() {
            return StringCache[53] ?? Decode(53, 814, 8);
        }

        public static string Text54() {
            return StringCache[54] ?? Decode(54, 822, 3);
        }

        public static string Text55() {
            return StringCache[55] ?? Decode(55, 825, 5);
        }

        public static string Text56() {
            return StringCache[56] ?? Decode(56, 830, 2);
        }

        public static string Text57() {
            return StringCache[57] ?? Decode(57, 832, 23);
        }

        public static string Text58() {
            return StringCache[58] ?? Decode(58, 855, 7);
        }

        public static string Text59() {
            return StringCache[59] ?? Decode(59, 862, 54);
        }

        public static string Text60() {
            return StringCache[60] ?? Decode(60, 916, 21);
        }

        public static string Text61() {
            return StringCache[61] ?? Decode(61, 937, 48);
        }

        public static string Text62() {
            return StringCache[62] ?? Decode(62, 985, 14);
        }

        public static string Text63() {
            return StringCache[63] ?? Decode(63, 999, 23);
        }

        public static string Text64() {
            return StringCache[64] ?? Decode(64, 1022, 25);
        }

        public static string Text65() {
            return StringCache[65] ?? Decode(65, 1047, 30);
        }

        public static string Text66() {
            return StringCache[66] ?? Decode(66, 1077, 26);
        }

        public static string Text67() {
            return StringCache[67] ?? Decode(67, 1103, 10);
        }

        /// <summary>
        /// This and the next four accessors cover short slices of one or two bytes each, from 1113
        /// through 1121, which is 9 bytes in all.
        /// </summary>
        public static string Text68() {
            return StringCache[68] ?? Decode(68, 1113, 1);
        }

        public static string Text69() {
            return StringCache[69] ?? Decode(69, 1114, 2);
        }

        public static string Text70() {
            return StringCache[70] ?? Decode(70, 1116, 2);
        }

        public static string Text71() {
            return StringCache[71] ?? Decode(71, 1118, 2);
        }

        public static string Text72() {
            return StringCache[72] ?? Decode(72, 1120, 2);
        }

        public static string Text73() {
            return StringCache[73] ?? Decode(73, 1122, 12);
        }

        public static string Text74() {
            return StringCache[74] ?? Decode(74, 1134, 59);
        }

        public static string Text75() {
            return StringCache[75] ?? Decode(75, 1193, 28);
        }

        public static string Text76() {
            return StringCache[76] ?? Decode(76, 1221, 28);
        }

        public static string Text77() {
            return StringCache[77] ?? Decode(77, 1249, 52);
        }

        public static string Text78() {
            return StringCache[78] ?? Decode(78, 1301, 18);
        }

        public static string Text79() {
            return StringCache[79] ?? Decode(79, 1319, 37);
        }

        public static string Text80() {
            return StringCache[80] ?? Decode(80, 1356, 52);
        }

        /// <summary>
        /// The last slice, one byte at 1408, ends at byte 1409. The array must hold at least that
        /// many bytes, and a new accessor would start at offset 1409 with index 82.
        /// </summary>
        public static string Text81() {
            return StringCache[81] ?? Decode(81, 1408, 1);
        }
    }
}
