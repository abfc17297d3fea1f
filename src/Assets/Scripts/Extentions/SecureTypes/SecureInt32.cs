/*
 * Holds an int in memory only as the sum of the value and a random offset chosen at construction,
 * and decodes it by subtracting the offset. Every operator decodes its operands, computes on plain
 * ints and re-encodes the result with a fresh offset. The stored fields therefore change on each
 * operation, while comparisons and text use the decoded number.
 */
using UnityEngine;

namespace Assets.Scripts.Extentions.SecureTypes
{
    public struct SecureInt32
    {
        public SecureInt32(int value = 0)
        {
            // Unity's integer Random.Range excludes the maximum, so the offset lies in
            // [int.MinValue, int.MaxValue - 1].
            _offset = Random.Range(int.MinValue, int.MaxValue);
            // Overflow wraps in C#'s default unchecked context, and the subtraction in the int
            // conversion wraps back, so every int round-trips. For example, value 5 with offset
            // 100 stores 105 and decodes to 5.
            _value = value + _offset;
        }

        public static implicit operator int(SecureInt32 secureValue)
        {
            return secureValue._value - secureValue._offset;
        }

        public static implicit operator SecureInt32(int value)
        {
            return new SecureInt32(value);
        }

        /// <summary>
        /// E.g. 2 + 3 decodes both operands and encodes 5 with a new offset, so the result shares
        /// no fields with either operand.
        /// </summary>
        public static SecureInt32 operator +(SecureInt32 valueA, SecureInt32 valueB)
        {
            return new SecureInt32((int)valueA + (int)valueB);
        }

        public static SecureInt32 operator -(SecureInt32 valueA, SecureInt32 valueB)
        {
            return new SecureInt32((int)valueA - (int)valueB);
        }

        public static SecureInt32 operator *(SecureInt32 valueA, SecureInt32 valueB)
        {
            return new SecureInt32((int)valueA * (int)valueB);
        }

        public static SecureInt32 operator /(SecureInt32 valueA, SecureInt32 valueB)
        {
            // Dividing or taking the remainder by a decoded zero throws DivideByZeroException, as
            // with plain ints.
            return new SecureInt32((int)valueA / (int)valueB);
        }

        public static SecureInt32 operator %(SecureInt32 valueA, SecureInt32 valueB)
        {
            return new SecureInt32((int)valueA % (int)valueB);
        }

        public static SecureInt32 operator ++(SecureInt32 value)
        {
            return new SecureInt32((int)value + 1);
        }

        public static SecureInt32 operator --(SecureInt32 value)
        {
            return new SecureInt32((int)value - 1);
        }

        public static bool operator <(SecureInt32 valueA, SecureInt32 valueB)
        {
            return (int)valueA < (int)valueB;
        }

        public static bool operator >(SecureInt32 valueA, SecureInt32 valueB)
        {
            return (int)valueA > (int)valueB;
        }

        public static bool operator <=(SecureInt32 valueA, SecureInt32 valueB)
        {
            return (int)valueA <= (int)valueB;
        }

        public static bool operator >=(SecureInt32 valueA, SecureInt32 valueB)
        {
            return (int)valueA >= (int)valueB;
        }

        /// <summary>
        /// Equality is by decoded number, not by fields, since equal numbers usually carry
        /// different offsets.
        /// </summary>
        public static bool operator ==(SecureInt32 valueA, SecureInt32 valueB)
        {
            return (int)valueA == (int)valueB;
        }

        public static bool operator !=(SecureInt32 valueA, SecureInt32 valueB)
        {
            return !((int)valueA == (int)valueB);
        }

        public bool Equals(SecureInt32 value)
        {
            return value == this;
        }

        public override bool Equals(object obj)
        {
            return obj is SecureInt32 && (SecureInt32)obj == this;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (_offset * 397 ) ^ _value;
            }
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }

        readonly int _offset;
        readonly int _value;
    }
}
