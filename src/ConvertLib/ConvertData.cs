/*
 * Parses strings into integer types in a chosen radix, and into double or float, without throwing.
 * Every Cast method returns 0 with isError set on blank, null, malformed or out-of-range input,
 * and clears isError only after a successful conversion. FormatDouble uses CastStrToDouble to
 * reformat a numeric string with a .NET format string. The methods share no state, so they can be
 * called in any order.
 */
using System;

namespace ConvertLib
{
    class ConvertData
    {
        /// <summary>
        /// sbyteへキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>sbyteにキャストした値</returns>
        public static sbyte CastStrToSByte(string value, out bool isError, Int32 fromBase = 10)
        {
            // ret starts at 0, so every failure path returns 0, including the blank-input path
            // that skips the conversion.
            SByte ret = 0;
            // isError is set to true before any work, so it becomes false only after
            // Convert.ToSByte has returned.
            isError = true;
            try
            {
                // A whitespace-only string skips conversion and returns 0 with isError true. A
                // null value makes Trim throw NullReferenceException, which the catch below turns
                // into the same result.
                if (value.Trim() != "")
                {
                    // fromBase must be 2, 8, 10 or 16, or Convert throws ArgumentException. In
                    // bases other than 10 the digits are read as two's complement, so "FF" in base
                    // 16 gives -1 rather than an overflow.
                    ret = Convert.ToSByte(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                // Every exception ends here, whether from bad digits, overflow, a bad base or null
                // input, with ret 0 and isError still true.
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// byteへキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>byteにキャストした値</returns>
        public static byte CastStrToByte(string value, out bool isError, Int32 fromBase = 10)
        {
            Byte ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // Out-of-range values overflow and are caught: "300" in base 10 returns 0 with
                    // isError true, while "FF" in base 16 gives 255.
                    ret = Convert.ToByte(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Int16へキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>Int16へキャストした値</returns>
        public static Int16 CastStrToInt16(string value, out bool isError, Int32 fromBase = 10)
        {
            Int16 ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // Non-decimal input is read as two's complement here too, so "8000" in base 16
                    // yields -32768.
                    ret = Convert.ToInt16(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// UInt16へキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>UInt16へキャストした値</returns>
        public static UInt16 CastStrToUInt16(string value, out bool isError, Int32 fromBase = 10)
        {
            UInt16 ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // A minus sign in base 10 overflows an unsigned type and is caught, so "-1"
                    // returns 0 with isError true.
                    ret = Convert.ToUInt16(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Int32へキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>Int32へキャストした値</returns>
        public static Int32 CastStrToInt32(string value, out bool isError, Int32 fromBase = 10)
        {
            Int32 ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // CastStrToInt calls the same conversion, so both give identical values and
                    // flags for the same input.
                    ret = Convert.ToInt32(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// UInt32へキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>UInt32へキャストした値</returns>
        public static UInt32 CastStrToUInt32(string value, out bool isError, Int32 fromBase = 10)
        {
            UInt32 ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // "FFFFFFFF" in base 16 gives 4294967295, while nine hex digits such as
                    // "100000000" overflow and return 0 with isError true.
                    ret = Convert.ToUInt32(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Int64へキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>Int64へキャストした値</returns>
        public static Int64 CastStrToInt64(string value, out bool isError, Int32 fromBase = 10)
        {
            Int64 ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // CastStrToLong runs this same conversion, so the two methods are
                    // interchangeable.
                    ret = Convert.ToInt64(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// UInt64へキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>UInt64へキャストした値</returns>
        public static UInt64 CastStrToUInt64(string value, out bool isError, Int32 fromBase = 10)
        {
            UInt64 ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // Same pattern as the other integer casts; in base 10 a negative number
                    // overflows here as it does for the other unsigned types.
                    ret = Convert.ToUInt64(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Longへキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>Longにキャストした値</returns>
        public static Int64 CastStrToLong(string value, out bool isError, Int32 fromBase = 10)
        {
            Int64 ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    ret = Convert.ToInt64(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// intへキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <param name="isError"></param>
        /// <param name="fromBase">valueの基数(10:10進数、16:16進数...)</param>
        /// <returns>intへキャストした値</returns>
        public static int CastStrToInt(string value, out bool isError, Int32 fromBase = 10)
        {
            int ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    ret = Convert.ToInt32(value, fromBase);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

         /// <summary>
        /// doubleへキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <returns>doubleにキャストした値</returns>
        public static double CastStrToDouble(string value, out bool isError)
        {
            double ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    ret = Convert.ToDouble(value);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// floatへキャストする
        /// </summary>
        /// <param name="value">キャストするデータ</param>
        /// <returns>floatにキャストした値</returns>
        public static float CastStrToSingle(string value, out bool isError)
        {
            float ret = 0;
            isError = true;
            try
            {
                if (value.Trim() != "")
                {
                    // Uses the same culture-dependent parsing as CastStrToDouble, with the result
                    // parsed directly as a float.
                    ret = Convert.ToSingle(value);
                    isError = false;
                }
            }
            catch
            {
                ret = 0;
            }

            return ret;
        }

        // 表示形式にしたがって文字列に変換
        public static string FormatDouble(string value, String format, out bool isError)
        {
            // isError starts true, so the blank path below returns "" flagged as an error.
            isError = true;

            // Trim runs outside any try here, unlike in the Cast methods, so value must not be
            // null.
            if (value.Trim() == "")
            {
                return "";
            }

            // CastStrToDouble overwrites isError. A parse failure still leaves dValue at 0, which
            // is then formatted, so "abc" with format "F2" returns the formatted zero (such as
            // "0.00") together with isError true.
            double dValue = CastStrToDouble(value, out isError);
            String strValue = "";
            try
            {
                // An invalid format string throws FormatException, which is caught below to give
                // "" with isError true.
                strValue = dValue.ToString(format);
            }
            catch
            {
                isError = true;
                strValue = "";
            }
            return strValue;
        }
    }
}
