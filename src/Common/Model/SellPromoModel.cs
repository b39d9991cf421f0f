namespace Common.Model
{
    /// <summary>
    /// A sales promotion. Once Confirmed it can no longer be taken off a slave server.
    /// </summary>
    public class SellPromoModel : Models
    {
        public bool Confirmed { get; set; }
    }
}
