/*
 * Immutable record of one bait item: its category, the bait id stored as an int, and the owned
 * count.
 */
using UnityEngine;
using UniRx;
using Velrono.Unity.Utils;
using System;
namespace Zalriro
{
    public class Item
    {
        public enum Type
        {
            Catmint,
            Feather_Toy,
        }

        /// <summary>
        /// Minimum count needed for one use; ItemSelector clears a selection once the owned count
        /// falls below it.
        /// </summary>
        public const int One_Use_Catmint = 10;
        public const int One_Use_Feather_Toy = 1;

        public Item(Type type, gv.BaitType id, int count)
        {
            ItemType = type;
            Id = (int)id;
            Count = count;
        }

        public Type ItemType { get; private set; }

        public int Id { get; private set; }

        public int Count { get; private set; }
    }
}
