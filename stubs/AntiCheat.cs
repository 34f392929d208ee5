// Stand-in for Anti-Cheat Toolkit's obscured types: the value is kept XORed with a random key, so
// it never sits in memory as written, while the game reads and writes it like a plain value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static readonly Random random = new Random();

        readonly int key;
        readonly int hidden;

        ObscuredInt(int value)
        {
            key = random.Next();
            hidden = value ^ key;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }

        public override string ToString() { return ((int)this).ToString(); }
        public string ToString(string format) { return ((int)this).ToString(format); }
    }

    public sealed class ObscuredString
    {
        readonly char key;
        readonly char[] hidden;

        ObscuredString(string value)
        {
            key = (char)new Random().Next(1, char.MaxValue);
            hidden = value.ToCharArray();
            for (int i = 0; i < hidden.Length; i++)
                hidden[i] ^= key;
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }

        public static implicit operator string(ObscuredString value)
        {
            if (value == null)
                return null;
            char[] plain = (char[])value.hidden.Clone();
            for (int i = 0; i < plain.Length; i++)
                plain[i] ^= value.key;
            return new string(plain);
        }

        public override string ToString() { return this; }
    }
}
