namespace Assets.Scripts.Util
{
    public static class EnumUtil<T> where T : struct
    {
        /// <summary>Throws for a name that T does not hold.</summary>
        public static T Parse(string value)
        {
            return (T)System.Enum.Parse(typeof(T), value);
        }
    }
}
