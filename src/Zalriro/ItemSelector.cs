/*
 * Tracks which bait is chosen for each item category and publishes it, with its owned count, as
 * reactive properties. The choice lives in a reactive dictionary keyed by category; changes to it,
 * plus add or replace events on gv's UserBaites for the selected bait, are merged into
 * SelectCatmint and SelectFeatherToy. The constructor also clears a selection once its count drops
 * below the amount needed for one use.
 */
using UnityEngine;
using UniRx;
using Velrono.Unity.Utils;
using System.Linq;
using System;
using Zalriro.Helper;
namespace Zalriro
{
    public class ItemSelector
    {
        private CompositeDisposable Disposable { get; set; }

        /// <summary>
        /// Starts with None for both categories; setItem is the only writer.
        /// </summary>
        ReactiveDictionary<Item.Type, gv.BaitType> selectItemPropertyField;

        private IReadOnlyReactiveDictionary<Item.Type, gv.BaitType> SelectItem { get { return selectItemPropertyField; } }
        public ReadOnlyReactiveProperty<Item> SelectCatmint { get; private set; }
        public ReadOnlyReactiveProperty<Item> SelectFeatherToy { get; private set; }

        public ItemSelector()
        {
            Disposable = new CompositeDisposable();

            selectItemPropertyField = new[]
                                      {
                                          new { Type = Item.Type.Catmint, Id = gv.BaitType.None },
                                          new { Type = Item.Type.Feather_Toy, Id = gv.BaitType.None },
                                      }.ToDictionary(x => x.Type, x => x.Id)
                                       .ToReactiveDictionary();

            // Example: with a catmint selected, a replace event lowering its count to 8 makes 8 <
            // 10 true, so the selection resets to None; a None selection is never reset here.
            onUpdateSelectedItemSourceAsObservable(Item.Type.Catmint)
                .Where(x => x.Id != (int)gv.BaitType.None && x.Count < Item.One_Use_Catmint)
                .Subscribe(x => setCatmint(gv.BaitType.None))
                .AddTo(Disposable);
            onUpdateSelectedItemSourceAsObservable(Item.Type.Feather_Toy)
                .Where(x => x.Id != (int)gv.BaitType.None && x.Count < Item.One_Use_Feather_Toy)
                .Subscribe(x => setFeatherToy(gv.BaitType.None))
                .AddTo(Disposable);

            SelectCatmint = createSelectProperty(Item.Type.Catmint)
                .AddTo(Disposable);
            SelectFeatherToy = createSelectProperty(Item.Type.Feather_Toy)
                .AddTo(Disposable);
        }

        ~ItemSelector()
        {
            Disposable.Dispose();
        }

        public void setCatmint(gv.BaitType id)
        {
            setItem(Item.Type.Catmint, id);
        }

        public void setFeatherToy(gv.BaitType id)
        {
            setItem(Item.Type.Feather_Toy, id);
        }

        void setItem(Item.Type type, gv.BaitType id)
        {
            selectItemPropertyField[type] = id;
        }

        ReadOnlyReactiveProperty<Item> createSelectProperty(Item.Type type)
        {
            // Selection changes look up the count in UserBaites, using 0 when the bait is absent;
            // inventory updates carry their own value.
            return Observable.Merge(SelectItem.ObserveValueUpdate(type)
                                        .Select(x => new Item(type, x, UniqueComponent<gv>.Instance.UserBaites.ContainsKey(x) ? UniqueComponent<gv>.Instance.UserBaites[x] : 0)),
                                    onUpdateSelectedItemSourceAsObservable(type)
                                   )
                .ToReadOnlyReactiveProperty();
        }

        IObservable<Item> onUpdateSelectedItemSourceAsObservable(Item.Type type)
        {
            return Observable.Merge(UniqueComponent<gv>.Instance.UserBaites.ObserveAdd()
                                        .Where(x => x.Key == SelectItem[type])
                                        .Select(x => new Item(type, x.Key, x.Value)),
                                    UniqueComponent<gv>.Instance.UserBaites.ObserveReplace()
                                        .Where(x => x.Key == SelectItem[type])
                                        .Select(x => new Item(type, x.Key, x.NewValue))
                                   );
        }
    }
}
