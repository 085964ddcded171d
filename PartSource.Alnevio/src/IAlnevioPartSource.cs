namespace PartSource.Alnevio
{
    /// <summary>
    /// The Alnevio part source's interface.
    /// </summary>
    public interface IAlnevioPartSource
    {
    }
}
