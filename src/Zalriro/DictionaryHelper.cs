/*
 * Turns a cat release condition into display text, wrapped in an observable so every caller
 * subscribes the same way whether the text is ready at once or needs a load.
 */
using UnityEngine;
using Zalriro;
using UniRx;
using System;

namespace Zalriro
{
    static internal class DictionaryHelper
    {
        static public IObservable<string> getReleaseConditionText(CatReleaseCondition condition)
        {
            switch (condition.Condition)
            {
                case CatReleaseCondition.ConditionType.Count:
                    return Observable.Return("ねこを" + condition.RequireValue + "匹以上集める");
                case CatReleaseCondition.ConditionType.Specified:
                    // This is the only case that loads the named cat's info by
                    // ConditionStringValue, so its text arrives when that load emits.
                    return CatInfoLoader.load(condition.ConditionStringValue).Select(a =>
                    {
                        return a.Name + "を" + condition.RequireValue + "匹以上集める";
                    });
                case CatReleaseCondition.ConditionType.Rare:
                    return Observable.Return("レア度" + condition.ConditionValue + "以上のねこを" + condition.RequireValue + "匹以上集める");
            }

            // Any other condition type yields an empty string.
            return Observable.Return(string.Empty);
        }
    }

}
