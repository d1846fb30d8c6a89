namespace Anal
{
    /// <summary>
    /// A change of the hint balance, as text.
    /// </summary>
    public class SoftTransaction
    {
        public string prevBalance;
        public string amount;
        public string newBalance;
    }
}
