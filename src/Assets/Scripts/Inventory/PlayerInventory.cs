using Survival.Inventory;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Player
{
    public class PlayerInventory : Singleton<PlayerInventory>
    {
        private readonly int Space = 20;

        public List<Item> Items = new List<Item>();

        /// <summary>
        /// Add an item into the inventory list
        /// </summary>
        /// <param name="item">Item to add to inventory list</param>
        /// <returns>If the item was added successfully</returns>
        public bool Add(Item item)
        {
            // Default items always report success without taking a slot, so they never count
            // against Space.
            if (!item.IsDefaultItem)
            {
                // Full at 20 entries; a rejected add returns false and leaves Items unchanged.
                if (Items.Count >= Space)
                    return false;

                Items.Add(item);

            }

            return true;
        }

        /// <summary>
        /// Remove an item from the inventory list.
        /// </summary>
        /// <param name="item">Item to remove from inventory list</param>
        public void Remove(Item item)
        {
            Items.Remove(item);
        }
    }

}
