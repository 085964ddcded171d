namespace PartSource.Alnevio.Settings
{
    using System;

    /// <summary>
    /// A supplier location in the user's order, on or off.
    /// </summary>
    public class LocationOrder : ICloneable
    {
        public int Id { get; set; }

        public string LocationName { get; set; }

        public int Order { get; set; }

        public bool Enabled { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A currency in the user's order, on or off.
    /// </summary>
    public class CurrencyOrder : ICloneable
    {
        public string CurrencyCode { get; set; }

        public int Order { get; set; }

        public bool Enabled { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
