/*
 * Null-checked delegate calls, a float comparison with a relative tolerance, stream and
 * render-texture reads, a WeaponType to AcquirableObjectType mapping, and a reflection-based byte
 * format. ToByteArray and ToObject form a pair: both list fields through GetFields and pass every
 * value through WriteValue and ReadValue, so only null, string and byte[] fields make the round
 * trip. Bytes from ToByteArray can be read back only while the stored type can still be loaded and
 * every stored field name still exists on it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Player.Weapons;
using UnityEngine;

namespace Assets.Scripts.Extentions
{
    public static class Extensions
    {
        /// <summary>
        /// action is a copy of the caller's delegate reference, so it can't turn null between the
        /// check and the call; a null delegate does nothing, and exceptions from handlers reach the
        /// caller.
        /// </summary>
        public static void SafeInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }

        public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
        }

        /// <summary>
        /// Equal within a relative tolerance of 1e-6, so values that differ only by rounding
        /// noise count as equal.
        /// </summary>
        public static bool IsEqual(this float value, float other)
        {
            // Below magnitude 1 the tolerance is a flat 1e-6, so 1e-7 equals 0; above 1 it scales,
            // to 0.002 for 2000. NaN never equals anything, itself included, and two equal
            // infinities are unequal because their difference is NaN.
            return Math.Abs(value - other) < 1e-6f * Math.Max(1f, Math.Max(Math.Abs(value), Math.Abs(other)));
        }

        /// <summary>
        /// Reads from the current position to the end of the stream.
        /// </summary>
        public static byte[] ReadAllBytes(this BinaryReader reader)
        {
            using (var memoryStream = new MemoryStream())
            {
                // Copies from the base stream's current position, bypassing the reader, and leaves
                // the stream at its end.
                reader.BaseStream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Writes the object's type name, then each instance field (private ones and property
        /// backing fields included) by name. Fields may hold strings or byte arrays.
        /// </summary>
        public static byte[] ToByteArray(this object obj)
        {
            using (var memoryStream = new MemoryStream())
            using (var writer = new BinaryWriter(memoryStream))
            {
                var type = obj.GetType();
                // The assembly-qualified name lets Type.GetType in ToObject find the type outside
                // this assembly.
                writer.Write(type.AssemblyQualifiedName);
                // GetFields does not return base classes' private fields, so those are never
                // written.
                var fields = GetFields(type);
                writer.Write(fields.Length);
                foreach (var field in fields)
                {
                    writer.Write(field.Name);
                    // A field of any other type makes WriteValue throw NotSupportedException
                    // partway through, and nothing is returned.
                    WriteValue(writer, field.GetValue(obj));
                }
                writer.Flush();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Reverses ToByteArray: makes the stored type and sets its fields by name.
        /// </summary>
        public static object ToObject(this byte[] bytes)
        {
            using (var reader = new BinaryReader(new MemoryStream(bytes)))
            {
                // true makes Type.GetType throw when the stored type can't be loaded.
                var type = Type.GetType(reader.ReadString(), true);
                // Constructors and field initializers run first; fields absent from the data keep
                // those values.
                var obj = Activator.CreateInstance(type, true);
                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var name = reader.ReadString();
                    // First throws InvalidOperationException when a stored name matches no field
                    // of the type.
                    GetFields(type).First(f => f.Name == name).SetValue(obj, ReadValue(reader));
                }
                return obj;
            }
        }

        public static Texture2D ToTexture2D(this RenderTexture renderTexture)
        {
            // RGB24 with no mipmaps, so the alpha channel is dropped.
            var texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
            var previous = RenderTexture.active;
            // ReadPixels reads from RenderTexture.active, so the source is made active for the
            // read and the previous target restored after; Apply uploads the read pixels.
            RenderTexture.active = renderTexture;
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture.Apply();
            RenderTexture.active = previous;
            return texture;
        }

        public static AcquirableObjectType ToAcquirableObjectType(this WeaponType weaponType)
        {
            switch (weaponType)
            {
                case WeaponType.Sword:
                    return AcquirableObjectType.Sword;
                case WeaponType.Axe:
                    return AcquirableObjectType.Axe;
                case WeaponType.Knives:
                    return AcquirableObjectType.Knives;
                case WeaponType.Bomb:
                    return AcquirableObjectType.Bomb;
                default:
                    // Any other WeaponType maps to Undefined.
                    return AcquirableObjectType.Undefined;
            }
        }

        private static FieldInfo[] GetFields(Type type)
        {
            // Ordinal name order gives the same field order on every call and for both directions,
            // since GetFields itself promises no order.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(f => f.Name, StringComparer.Ordinal)
                .ToArray();
        }

        // Each value is a type code, then the value: 0 null, 1 string, 2 byte array.
        private static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte)0);
            }
            else if (value is string)
            {
                writer.Write((byte)1);
                writer.Write((string)value);
            }
            else if (value is byte[])
            {
                writer.Write((byte)2);
                // The length goes first as an Int32, then the raw bytes; an empty array writes
                // only the length 0.
                writer.Write(((byte[])value).Length);
                writer.Write((byte[])value);
            }
            else
            {
                throw new NotSupportedException("A field of type " + value.GetType() + " can't be written");
            }
        }

        private static object ReadValue(BinaryReader reader)
        {
            // Code 0 and any unknown code read as null, consuming only the code byte.
            switch (reader.ReadByte())
            {
                case 1:
                    return reader.ReadString();
                case 2:
                    return reader.ReadBytes(reader.ReadInt32());
                default:
                    return null;
            }
        }
    }
}
