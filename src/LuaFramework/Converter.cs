/*
 * Converts integer and floating-point values between host byte order and big- or little-endian
 * order. Each GetBigEndian overload swaps bytes only when BitConverter reports a little-endian
 * host, and each GetLittleEndian overload only on a big-endian host. A value already in the target
 * order is therefore returned unchanged. Because a byte swap is its own inverse, the same call
 * both encodes and decodes. The private swapByteOrder overloads reverse bytes with shifts and
 * masks for integers, and by reversing the BitConverter bytes for double and float.
 */
using System;
using UnityEngine;

namespace LuaFramework {

    public class Converter {
        public Converter() {
        }

        /// <summary>
        /// Example on a little-endian host: 0x01020304 becomes 0x04030201, whose bytes in memory
        /// read 01 02 03 04.
        /// </summary>
        public static Int32 GetBigEndian(Int32 value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static UInt16 GetBigEndian(UInt16 value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static UInt32 GetBigEndian(UInt32 value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static Int64 GetBigEndian(Int64 value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static double GetBigEndian(double value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static float GetBigEndian(float value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            } else {
                return value;
            }
        }

        public static Int32 GetLittleEndian(Int32 value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }

        public static UInt32 GetLittleEndian(UInt32 value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }

        public static UInt16 GetLittleEndian(UInt16 value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }

        public static double GetLittleEndian(double value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            } else {
                return swapByteOrder(value);
            }
        }

        /// <summary>
        /// Each term moves one byte to its mirrored position. Right shifts on a signed Int32 copy
        /// the sign bit, so every term is masked after shifting; for 0x80000001, the shift by 24
        /// yields 0xFFFFFF80 and the mask keeps only 0x80.
        /// </summary>
        private static Int32 swapByteOrder(Int32 value) {
            Int32 b1 = ( 0x000000ff & value >> 24);
            Int32 b2 = ( 0x0000ff00 & value >> 8 );
            Int32 b3 = ( 0x00ff0000 & value << 8 );
            // 0xff000000 is a uint literal, so this expression is evaluated as long and cast back
            // with unchecked, because the result may set the sign bit.
            Int32 b4 = unchecked((Int32)(0xff000000 & value << 24));
            Int32 res = b1 | b2 | b3 | b4;
            return res;
        } 

        private static Int64 swapByteOrder(Int64 value) {
            // Working in UInt64 makes the right shifts fill with zeros; each mask then moves byte
            // k of the input into byte 7 minus k.
            UInt64 in64 = (UInt64)value;
            UInt64 b1 =  (0x00000000000000ff) & ( in64 >> 56);
            UInt64 b2 =  (0x000000000000ff00) & ( in64 >> 40);
            UInt64 b3 =  (0x0000000000ff0000) & ( in64 >> 24);
            UInt64 b4 =  (0x00000000ff000000) & ( in64 >> 8);
            UInt64 b5 =  (0x000000ff00000000) & ( in64 << 8);
            UInt64 b6 =  (0x0000ff0000000000) & ( in64 << 24);
            UInt64 b7 =  (0x00ff000000000000) & ( in64 << 40);
            UInt64 b8 =  (0xff00000000000000) & ( in64 << 56);
            UInt64 res = b1 | b2 | b3 | b4 | b5 | b6 | b7 | b8;
            return (Int64)res;
        }

        private static UInt16 swapByteOrder(UInt16 value) {
            // The shifts promote the UInt16 to int, so the masks trim each term back to 16 bits
            // before the casts; 0x1234 becomes 0x3412.
            UInt16 b1 = (UInt16)(0x00ff & ( value >> 8));
            UInt16 b2 = (UInt16)(0xff00 & ( value << 8));
            UInt16 res = (UInt16)( b1 | b2 );
            return res;
        }

        private static UInt32 swapByteOrder(UInt32 value)
        {
            UInt32 b1 = 0x000000ff & (value >> 24);
            UInt32 b2 = 0x0000ff00 & (value >> 8);
            UInt32 b3 = 0x00ff0000 & (value << 8);
            UInt32 b4 = 0xff000000 & (value << 24);
            UInt32 res = b1 | b2 | b3 | b4;
            return res;
        }

        private static double swapByteOrder(double value) {
            // Reverses the 8 bytes of the IEEE 754 representation; the returned double carries the
            // swapped bit pattern, so its numeric value is unrelated to the input.
            byte[] bo = BitConverter.GetBytes(value);
            Array.Reverse(bo, 0, bo.Length);
            return BitConverter.ToDouble(bo, 0);
        }

        private static float swapByteOrder(float value) {
            // Same reversal over the 4 bytes of a float.
            byte[] bo = BitConverter.GetBytes(value);
            Array.Reverse(bo, 0, bo.Length);
            return BitConverter.ToSingle(bo, 0);
        }
    }
}
