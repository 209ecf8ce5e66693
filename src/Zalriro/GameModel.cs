/*
 * Holds the state of one play session as a single scene component and turns each judged tap into
 * counts, score, gauge and combo. The observable loader fills Music and Score in sequence before
 * the player object is built. setTakeItem must run before any tap, because the gauge multiplier
 * reads the chosen catmint. Each tap writes into the GameData created in initialize, and
 * createResultData later copies that data into a ResultData, using the note total and clear
 * threshold of the loaded Score.
 */
using Velrono.Unity.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Zalriro {
    /// <summary>
    /// ゲームプレイシーンで用いる各データを保持しておくモデルクラス。
    /// </summary>
    public class GameModel : UniqueComponent<GameModel> {
        /// <summary>
        /// Gauge bounds; GameData starts at the default and uses the maximum as its cap, and tap
        /// clamps into this range.
        /// </summary>
        public const int Min_Gauge_Value = 0;
        public const int Max_Gauge_Value = 9999;
        public const int Default_Gauge_Value = 0;
        private const int Bonus_Score = 100;

        /// <summary>
        /// Points per note for each judgement, multiplied in tap by the note's combo count; the
        /// combo bonus is paid once per step the best combo grows.
        /// </summary>
        private const float Perfect_Add_Score = 10000f;
        private const float Great_Add_Score = 5000f;
        private const float Good_Add_Score = 100.0f;
        private const float Combo_Add_Score = 2000f;

        /// <summary>
        /// Gauge change per judgement before the catmint multiplier; a miss uses a flat penalty
        /// with no multiplier once the tutorial is over.
        /// </summary>
        private const int Perfect_Add_Gauge = 4;
        private const int Great_Add_Gauge = 3;
        private const int Good_Add_Gauge = 2;
        private const int Miss_Add_Gauge = -10;

        /// <summary>
        /// Accuracy ratios for ranks, from 1.00 down to 0.50 in steps of 0.05.
        /// </summary>
        public const float Rank_SS_Threshold = 1.00f;
        public const float Rank_S_Plus_Threshold = 0.95f;
        public const float Rank_S_Threshold = 0.90f;
        public const float Rank_S_Minus_Threshold = 0.85f;
        public const float Rank_A_Plus_Threshold = 0.80f;
        public const float Rank_A_Threshold = 0.75f;
        public const float Rank_B_Plus_Threshold = 0.70f;
        public const float Rank_B_Threshold = 0.65f;
        public const float Rank_C_Plus_Threshold = 0.60f;
        public const float Rank_C_Threshold = 0.55f;
        public const float Rank_D_Plus_Threshold = 0.50f;



        /// <summary>
        /// メインメニューからゲームシーンに遷移してきたときに指定されていた楽曲情報が入ってます。
        /// </summary>
        public MusicInfo Music { get; private set; }



        /// <summary>
        /// メインメニューからゲームシーンに遷移してきたときに指定されていた難易度が入ってます。
        /// </summary>
        public MusicScore Score { get; private set; }


        /// <summary>
        /// ゲーム中のデータが詰まってます。
        /// </summary>
        public GameData Data { get; private set; }


        /// <summary>
        /// プレイヤーに起こった出来事の情報が詰まってます。
        /// </summary>
        public InformationType Information { get; private set; }


        /// <summary>
        /// 次に遷移するシーンの種類。
        /// </summary>
        public TransitionMode NextMode { get; set; }



        /// <summary>
        /// プレイ開始時にセットされたキャットミントが入ってます。
        /// </summary>
        public Item TakeCatmint { get; private set; }


        /// <summary>
        /// プレイ開始時にセットされたおもちゃが入ってます。
        /// </summary>
        public Item TakeToy { get; private set; }




        /// <summary>
        /// キャットニップ・キャットミント・ギフトボックスの
        /// 増加倍率
        /// </summary>
        /// <returns></returns>
        public int getRatio() {
            // Any bait type not listed below keeps the multiplier at 1. TakeCatmint must be set,
            // since its Id picks the case.
            int ratio = 1;
            switch ((gv.BaitType)TakeCatmint.Id) {
                case gv.BaitType.Free:
                    ratio = 2;
                    break;
                case gv.BaitType.Event:
                    ratio = 3;
                    break;
                case gv.BaitType.Purchase:
                    ratio = 10;
                    break;
            }
            return ratio;
        }



        /// <summary>
        /// Combo tiers: 50 or more gives 4, 30 to 49 gives 3, 10 to 29 gives 2, anything lower
        /// gives 1.
        /// </summary>
        private int getComboRatio() {
            if (Data.Combo >= 50) {
                return 4;
            } else if (Data.Combo >= 30) {
                return 3;
            } else if (Data.Combo >= 10) {
                return 2;
            } else {
                return 1;
            }
        }









        /// <summary>
        /// Creates a fresh GameData with zeroed counters and the default gauge.
        /// </summary>
        protected override void initialize() {
            base.initialize();
            Data = new GameData();
        }




        /// <summary>
        /// リザルト画面とかで使う結果データを作る。
        /// </summary>
        /// <returns></returns>
        public ResultData createResultData() {
            // The note total lets ResultData work out misses, and ClearThreshold decides whether
            // the final gauge counts as a clear; Score must have loaded first.
            return new ResultData(Data, Score.getTotalNoteCount(), Score.ClearThreshold);
        }


        /// <summary>
        /// 楽曲情報をロードして、ゲーム本編を作る。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="difficulity"></param>
        public IObservable<GameObject> requestLoadMusicInfo(string id, MusicScore.Difficulity difficulity) {
            // Each step starts only after the one before it emits, so Music is set before the
            // score loads and Score is set before the player is created; the returned stream emits
            // the created GameObject.
            return MusicInfoLoader.load(id)
                .Do(a => Music = a)
                .SelectMany(_ => MusicInfoLoader.loadScore(id, difficulity))
                .Do(a => Score = a)
                .SelectMany(_ => MusicInfoLoader.createMusicPlayer(id));
        }


        /// <summary>
        /// キャットミント、おもちゃの確定
        /// </summary>
        public void setTakeItem(Item catmint, Item toy) {
            // Stores the items read by getRatio on every tap, so it has to be called before play
            // begins.
            this.TakeCatmint = catmint;
            this.TakeToy = toy;
        }


        /// <summary>
        /// ユーザのタップ結果を登録する。
        /// </summary>
        /// <param name="result"></param>
        /// <param name="type">ノートの種類</param>
        public void tap(TapPoint.Result result, MusicNote.NoteType type = MusicNote.NoteType.Normal) {
            // Score stays 0 for a miss, so a miss adds no points no matter how comboCount is
            // changed.
            int gauge = 0;
            float score = 0;
            // One note can be worth more than one hit, and the judgement counters, combo and score
            // all scale by this amount.
            int comboCount = MusicNote.getComboCountFromType(type);
            switch (result) {
                case TapPoint.Result.Perfect:
                    Data.PerfectCount += comboCount;
                    score = Perfect_Add_Score;

                    // Until the tutorial is finished, Perfect, Good and Miss all give the Great
                    // gauge amount, so early play can only fill the gauge.
                    gauge = UniqueComponent<gv>.Instance.IsTutorialEnd() ? Perfect_Add_Gauge * getRatio() : Great_Add_Gauge * getRatio();
                    break;
                case TapPoint.Result.Great:
                    Data.GreatCount += comboCount;
                    score = Great_Add_Score;

                    gauge = Great_Add_Gauge * getRatio();
                    break;
                case TapPoint.Result.Good:
                    Data.GoodCount += comboCount;
                    score = Good_Add_Score;

                    gauge = UniqueComponent<gv>.Instance.IsTutorialEnd() ? Good_Add_Gauge * getRatio() : Great_Add_Gauge * getRatio();
                    break;
                case TapPoint.Result.Miss:
                    // For example, after the tutorial a miss with Combo 25 changes the gauge by
                    // -10 and resets the combo to 0.
                    gauge = UniqueComponent<gv>.Instance.IsTutorialEnd() ? Miss_Add_Gauge : Great_Add_Gauge * getRatio();
                    // Subtracting the current combo brings it to exactly zero.
                    comboCount = -Data.Combo;
                    break;
            }

            // Only gains are boosted on barrage notes. For example, a Perfect with a Free catmint
            // gives 4 × 2 = 8, which becomes 80.
            if (type == MusicNote.NoteType.Barrage && gauge > 0) {
                gauge *= 10;
            }

            // The gauge is kept between 0 and MaxGauge.
            Data.Gauge = Mathf.Clamp(Data.Gauge + gauge, Min_Gauge_Value, Data.MaxGauge);
            // The floor at 0 stops the combo from going below zero.
            Data.Combo = Mathf.Max(Data.Combo + comboCount, 0);
            // The value is positive only when this tap pushed the combo past the previous best;
            // otherwise it is 0.
            var added = Data.updateMaxComboIfMaximum();

            // For example, a Perfect worth 1 that raises the combo from 9 to 10 with a best of 9
            // adds 10000 × 1 + 2000 × 1 = 12000.
            Data.Score += score * comboCount + Combo_Add_Score * added;
        }


        /// <summary>
        /// プレイヤーに起こった出来事を伝えるのだ。
        /// </summary>
        /// <param name="type"></param>
        public void requestInformation(InformationType type) {
            Information = type;
        }


        /// <summary>
        /// 起こった出来事のリセット
        /// </summary>
        public void resetInformation() {
            // Goes back to None, which getInformationText maps to an empty string.
            requestInformation(InformationType.None);
        }


        public string getInformationText() {
            return getInformationText(Information);
        }

        /// <summary>
        /// Only Barrage has a message; None and any other value give an empty string.
        /// </summary>
        private string getInformationText(InformationType type) {
            switch (type) {
                case InformationType.Barrage:
                    return "でっかいおさかなを連打しろ！";
            }

            return string.Empty;
        }








        /// <summary>
        /// A snapshot of the result figures built from GameData, except CatCount, which refers to
        /// the same list object.
        /// </summary>
        public class ResultData {
            public ResultData(GameData data, int totalNoteCount, int threshold) {
                this.PerfectCount = data.PerfectCount;
                this.GreatCount = data.GreatCount;
                this.GoodCount = data.GoodCount;
                this.BadCount = data.BadCount;
                // Misses are not counted directly; they are every note not judged as a hit. For
                // example, 500 notes with 400, 50, 20 and 0 hits gives 30 misses.
                this.MissCount = totalNoteCount -
                    (data.PerfectCount + data.GreatCount + data.GoodCount + data.BadCount);
                this.Score = data.Score;
                this.MaxCombo = data.MaxCombo;

                // A clear depends only on the gauge at the moment the result is created being at
                // least the threshold.
                this.GameCleared = data.computeClear(threshold);

                // This is the list GameData owns, not a copy, so later addCatPhase calls also show
                // up here.
                this.myCatCount = data.CatCount;
            }



            public int PerfectCount { get; private set; }
            public int GreatCount { get; private set; }
            public int GoodCount { get; private set; }
            public int BadCount { get; private set; }
            public int MissCount { get; private set; }
            public float Score { get; private set; }
            public int MaxCombo { get; private set; }
            private IList<KeyValuePair<string, int>> myCatCount;
            public IList<KeyValuePair<string, int>> CatCount { get { return myCatCount; } }

            public bool GameCleared { get; private set; }
        }





        public class GameData {
            /// <summary>
            /// The gauge starts at the default value, and the cap starts at the model maximum but
            /// can be changed through MaxGauge.
            /// </summary>
            public GameData() {
                this.Gauge = Default_Gauge_Value;
                this.MaxGauge = GameModel.Max_Gauge_Value;
                this.myCatCount = new List<KeyValuePair<string, int>>();
            }




            /// <summary>
            /// パーフェクトした回数
            /// </summary>
            public int PerfectCount { get; set; }

            /// <summary>
            /// グレートした回数
            /// </summary>
            public int GreatCount { get; set; }

            /// <summary>
            /// グッドした回数
            /// </summary>
            public int GoodCount { get; set; }

            /// <summary>
            /// みすした回数
            /// </summary>
            public int BadCount { get; set; }



            /// <summary>
            /// スコアの値
            /// </summary>
            public float Score { get; set; }


            /// <summary>
            /// 魚ったゲージの値
            /// </summary>
            public int Gauge { get; set; }


            /// <summary>
            /// たまるゲージの上限値
            /// </summary>
            public int MaxGauge { get; set; }


            /// <summary>
            /// 現在の連続成功回数
            /// </summary>
            public int Combo { get; set; }


            /// <summary>
            /// 最大連続成功回数
            /// </summary>
            public int MaxCombo { get; set; }




            private List<KeyValuePair<string, int>> myCatCount;
            public IList<KeyValuePair<string, int>> CatCount { get { return myCatCount; } }



            /// <summary>
            /// ゲームクリアの条件を満たしているかどうか
            /// </summary>
            /// <returns></returns>
            public bool computeClear(int threshold) {
                // Reaching exactly the threshold counts as a clear.
                return this.Gauge >= threshold;
            }


            /// <summary>
            /// 最大コンボ数を更新したかどうか
            /// 更新していれば、増えた分のコンボ数を返す。しなかったら０が返る。
            /// </summary>
            /// <returns></returns>
            public int updateMaxComboIfMaximum() {
                // For example, Combo 12 with MaxCombo 10 gives 2 and raises MaxCombo to 12; a
                // combo at or below the best gives 0.
                int added = this.Combo - this.MaxCombo;
                if (added > 0) {
                    this.MaxCombo = this.Combo;
                    return added;
                }
                return 0;
            }


            /// <summary>
            /// Entries are appended in call order, and a repeated id adds a new entry rather than
            /// replacing the old one.
            /// </summary>
            public void addCatPhase(string id, int count) {
                myCatCount.Add(new KeyValuePair<string, int>(id, count));
            }
        }



        /// <summary>
        /// プレイヤーに起こった出来事
        /// </summary>
        public enum InformationType {
            None,

            Barrage,
        }



        /// <summary>
        /// Stored in NextMode to choose which scene follows play.
        /// </summary>
        public enum TransitionMode {
            /// <summary>
            /// 次はリザルト画面
            /// </summary>
            Result,

            /// <summary>
            /// 次は楽曲をロードし直してゲーム本編
            /// </summary>
            Retry,

            /// <summary>
            /// 次はメインメニュー
            /// </summary>
            Main_Menu,

            /// <summary>
            /// 次はフードショップ
            /// </summary>
            Food_Shop,
        }
    }
}
