using System;

/// <summary>
/// Small shared types.
/// </summary>
public static class CommonTypes
{
    /// <summary>
    /// A set of enum values kept as bits: value n is bit n, so enums up to 64 values fit. Mask is
    /// the raw bits, which PlayerData saves and loads.
    /// </summary>
    public class FlagMask<T> where T : struct
    {
        public long Mask;

        public bool IsSet(T flag)
        {
            return (Mask & Bit(flag)) != 0;
        }

        public void SetFlag(T flag)
        {
            Mask |= Bit(flag);
        }

        static long Bit(T flag)
        {
            return 1L << Convert.ToInt32(flag);
        }
    }
}
