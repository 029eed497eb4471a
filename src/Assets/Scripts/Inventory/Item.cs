namespace Survival.Inventory
{
    /// <summary>
    /// An item that the inventory holds
    /// </summary>
    public class Item
    {
        /// <summary>
        /// A default item is not stored in the inventory
        /// </summary>
        public bool IsDefaultItem;
    }
}
