/*
 * Drives one cat: it picks a behaviour from StateList, plays the matching SpriteStudio animation,
 * and walks the cat between wait-point markers until it is sent off to a leave point.
 * initializeCat has to run first, because Start's pipelines wait for its providers before they
 * look up the SpriteStudio root and, one frame later, choose the first state, which from None is
 * always Run. CurrentState links the parts: each change sets MoveSpeed and WaitTime, and a
 * positive WaitTime starts a timer that picks the next state. Update moves the cat toward
 * FluctuationPosition each frame, and on arrival it either hides the wait marker or, when leaving,
 * deactivates the cat.
 */
using Velrono.Unity;
using Library_SpriteStudio.Utility;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using UnityEngine;

namespace Zalriro
{
    public partial class CatController : MyMonoBehaviour
    {

        /// <summary>
        /// 種類ID
        /// </summary>
        [SerializeField]
        private string typeId = null;


        /// <summary>
        /// 猫の行動リスト
        /// </summary>
        [SerializeField]
        private State[] StateList = null;

        /// <summary>
        /// 猫の行動
        /// </summary>
        public enum State
        {
            None = 0,

            Walk,         // 歩く

            Run,          // 走る

            Sleep,        // 眠る

            Upward,       // 上を見上げる

            Grooming,     // 毛繕い

            Stretch,      // ストレッチ

            Yawn,         // あくび
        }

        // 揺らぎの最小値
        private const float Random_Min_Value = -1.5f;

        // 揺らぎの最大値
        private const float Random_Max_Value = 1.5f;

        /// <summary>
        /// 退場するかどうか
        /// </summary>
        public bool Leaving { get; private set; }

        /// <summary>
        /// 移動速度
        /// </summary>
        private float MoveSpeed { get; set; }

        /// <summary>
        /// 待つ時間
        /// </summary>
        private float WaitTime { get; set; }

        /// <summary>
        /// 歩いてるかどうか
        /// </summary>
        private bool IsMove
        {
            // MoveSpeed is the distance covered per Update call, and every non-moving state sets
            // it to exactly zero.
            get { return MoveSpeed > 0; }
        }

        /// <summary>
        /// 移動完了したかどうか
        /// </summary>
        private bool IsMoveCompleted { get; set; }


        /// <summary>
        /// 種類ID
        /// </summary>
        public string TypeId
        {
            get { return typeId; }
            private set { typeId = value; }
        }

        /// <summary>
        /// リズムレンタルを無効化
        /// </summary>
        private bool IsDisableRhythm { get; set; }


        /// <summary>
        /// スプライトスタジオのルート
        /// </summary>
        private Script_SpriteStudio_Root SSRoot { get; set; }

        /// <summary>
        /// 現在の行動
        /// </summary>
        private ReactiveProperty<State> CurrentState { get; set; }

        /// <summary>
        /// 移動先の場所
        /// </summary>
        private GameObject TargetPoint { get; set; }
        
        /// <summary>
        /// 揺らぎ位置
        /// </summary>
        private Vector3 FluctuationPosition { get; set; }

        /// <summary>
        /// 次の移動先を提供するインターフェース
        /// </summary>
        private IWaitPointProvider WaitPointProvider { get; set; }

        /// <summary>
        /// クライマックス率を提供するインターフェース
        /// </summary>
        private IClimaxRateProvider ClimaxRateProvider { get; set; }

        /// <summary>
        /// ポーズを提供するインターフェース
        /// </summary>
        private IPauseProvider PauseProvider { get; set; }


        /// <summary>
        /// 次のステートに移す
        /// </summary>
        private void changeNextState()
        {
            // 最初の時は走り
            if (CurrentState.Value == State.None)
            {
                // The first state after initializeCat resets CurrentState to None is always a
                // movement, so the cat heads for its first wait point.
                changeState(State.Run);
            }
            // ２回目以降は確立で決める
            else
            {
                // 移動可能なキャラの数
                var activeActionCount = StateList.Count(x => { return x == State.Run || x == State.Walk; });

                // 現在のクライマックス率から計算
                var result = Zalriro.Helper.EtcHelper.Scan(StateList.Select(x =>
                {
                    if (x == State.Run || x == State.Walk)
                    {
                        return Mathf.FloorToInt(100 * ClimaxRateProvider.getClimaxRate() / activeActionCount);
                    }
                    else
                    {
                        return Mathf.FloorToInt(100 * (1 - ClimaxRateProvider.getClimaxRate()) / (StateList.Count() - activeActionCount));
                    }
                }), (acc, x) => acc + x);

                // Example: with StateList [Walk, Run, Sleep, Grooming] and a rate of 0.5, each
                // weight is 25, so the cumulative values are 25, 50, 75, 100. The integer Range
                // excludes 100, so rand of 30 counts one entry and picks Run, while rand of 24
                // counts none and picks Walk.
                var rand = Random.Range(0, result.Last());

                var index = result.Count(x => x <= rand);

                changeState(StateList[index]);
            }
        }

        /// <summary>
        /// 状態変更
        /// </summary>
        /// <param name="state"></param>
        private void changeState(State state)
        {
            // A call made before Start has found the SpriteStudio root changes nothing, not even
            // the state.
            if (SSRoot == null) { return; }

            var _isRhythm = false;

            // ステートの番号
            var index = System.Array.IndexOf(StateList, state);

            int loopMode = 0,
                animationNo = 0;
            float playRate = 1;

            switch (state)
            {
                case State.Walk:
                    _isRhythm = true;
                    // The speed is re-rolled each time the state is entered, so two walks in a row
                    // can move at different speeds.
                    MoveSpeed = Random.Range(0.01f, 0.03f);
                    WaitTime = 0;
                    break;
                case State.Run:
                    _isRhythm = true;
                    MoveSpeed = Random.Range(0.05f, 0.1f);
                    WaitTime = 0;
                    break;
                case State.Sleep:
                    loopMode = 1;
                    _isRhythm = false;
                    MoveSpeed = 0.0f;
                    // Loop mode 1 is passed only for Sleep and Yawn. Their animations end when
                    // WaitTime runs out.
                    WaitTime = Random.Range(6.0f, 16.0f);
                    break;
                case State.Upward:
                    _isRhythm = false;
                    MoveSpeed = 0.0f;
                    // playRate is the animation speed multiplier; for example, 5 to 10 divided by
                    // 10 gives 0.5x to 1.0x.
                    playRate = Random.Range(5.0f, 10.0f) / 10.0f;
                    WaitTime = Random.Range(4.0f, 6.0f);
                    break;
                case State.Grooming:
                    _isRhythm = false;
                    MoveSpeed = 0.0f;
                    playRate = Random.Range(10.0f, 20.0f) / 10.0f;
                    WaitTime = Random.Range(2.0f, 8.0f);
                    break;
                case State.Stretch:
                    _isRhythm = true;
                    MoveSpeed = 0.0f;
                    playRate = Random.Range(4.0f, 10.0f) / 10.0f;
                    WaitTime = Random.Range(3.0f, 8.0f);
                    break;
                case State.Yawn:
                    loopMode = 1;
                    _isRhythm = true;
                    MoveSpeed = 0.0f;
                    playRate = Random.Range(5.0f, 10.0f) / 10.0f;
                    WaitTime = Random.Range(3.0f, 6.0f);
                    break;
                default:
                    // do nothing
                    break;
            }

            SSRoot.AnimationPlay(SSRoot.IndexGetAnimation("Anm_" + string.Format("{0:D2}", index + 1)),
                                 loopMode,
                                 animationNo,
                                 playRate);

            // The beat scaler runs only for rhythmic states, and disableRhythm turns it off for
            // good.
            base.GetComponentInChildren<MusicBeatScaler>().IsActive = (_isRhythm && !IsDisableRhythm);

            // WaitTime is assigned above before this notification, so the timer subscriber in
            // Start reads the new value. The forced notify also restarts the timer when the same
            // state is chosen twice.
            CurrentState.SetValueAndForceNotify(state);


        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        ///--------------------------------------------------------------------------------
        public void initializeCat(GameObject point, IWaitPointProvider wpp, IClimaxRateProvider crp, IPauseProvider pp)
        {
            // CurrentState is created in Awake, so this must be called after Awake. WaitTime is
            // zeroed before the state goes back to None so that no wait timer is started.
            Leaving = false;
            IsMoveCompleted = false;
            MoveSpeed = 0;
            WaitTime = 0;
            CurrentState.Value = State.None;
            // The first target is one of the given point's neighbours, not the point itself. Its
            // marker is shown until the cat reaches it.
            TargetPoint = point.GetComponent<CatWaitPosition>().getNextMovePoint();
            TargetPoint.SetActive(true);
            WaitPointProvider = wpp;
            ClimaxRateProvider = crp;
            PauseProvider = pp;
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        /// 指定の場所に行くための初期化
        /// </summary>
        ///--------------------------------------------------------------------------------
        public void requestLeave(GameObject leavePoint)
        {
            // The marker of a wait point still being headed for is hidden, as arrival would.
            if (!Leaving && !IsMoveCompleted)
            {
                TargetPoint.SetActive(false);
            }
            // While Leaving is true, Update deactivates the whole cat on arrival instead of hiding
            // a marker.
            Leaving = true;
            TargetPoint = leavePoint;
            IsMoveCompleted = false;
            // Run gives a zero wait, so no timer is started, and timers already running are
            // ignored while Leaving is true and after the cat has gone.
            changeState(State.Run);
        }


        ///--------------------------------------------------------------------------------
        /// <summary>
        /// リズムレンタルを無効化
        /// </summary>
        ///--------------------------------------------------------------------------------
        public void disableRhythm()
        {
            // The flag is read only in changeState, so it takes effect at the next state change.
            IsDisableRhythm = true;
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        /// 初期化完了した時
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void onInitializeCompleted()
        {
            // Also runs every time the object is re-enabled, so a cat reused after leaving starts
            // choosing states again.
            changeNextState();
        }



        ///----------------------------
        /// <summary>
        /// Awake
        /// </summary>
        ///----------------------------
        void Awake()
        {
            // Created in Awake rather than Start, because initializeCat writes to it and may be
            // called before Start.
            CurrentState = new ReactiveProperty<State>();
        }


        ///----------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        ///----------------------------
        void Start()
        {
            // Polls once per frame for the SpriteStudio root, but only after initializeCat has set
            // the providers. It stops once a root is found.
            Observable.EveryUpdate()
                .TakeWhile(_ => SSRoot == null)
                .Where(_ => WaitPointProvider != null)
                .Subscribe(_ => SSRoot = Parts.RootGetChild(gameObject))
                .AddTo(this);

            // The first choice waits one frame after the root is found. Re-enabling the object
            // triggers a choice again on its own.
            Observable.Merge(Observable.EveryUpdate().Where(x => SSRoot != null).DelayFrame(1).Take(1).AsUnitObservable(),
                             this.OnEnableAsObservable().AsUnitObservable())
                .Subscribe(_ => onInitializeCompleted())
                .AddTo(this);

            // Runs each frame to catch any new TargetPoint, whether set by initializeCat,
            // requestLeave or the move-next step. It copies the target's position as the walk goal
            // and turns the cat 180 degrees about Y when the target lies to its right.
            this.ObserveEveryValueChanged(x => TargetPoint)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    FluctuationPosition = TargetPoint.transform.position;
                    bool IsRight = FluctuationPosition.x - transform.position.x > 0;
                    gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, IsRight ? 180 : 0, 0));
                })
                .AddTo(this);

            // 待機時間が過ぎたら次のステートに移る
            CurrentState.Where(x => WaitTime > 0 && SSRoot != null).Subscribe(a =>
            {
                // Each notify that brings a positive wait starts one timer. When it fires and the
                // cat is neither leaving nor inactive, it picks the next state.
                Alarm.timer(WaitTime)
                    .Where(x => !Leaving && gameObject.activeInHierarchy)
                    // Ends when the state changes, so a timer left from before a leave cannot act.
                    .TakeUntil(CurrentState.Skip(1))
                    .Subscribe(x =>
                    {
                        changeNextState();
                    })
                    .AddTo(this);
            })
            .AddTo(this);

            // 次の移動先へ
            this.UpdateAsObservable()
                .Where(_ => SSRoot != null && WaitPointProvider != null)
                .Where(canMoveNext)
                .Subscribe(_ =>
                {
                    changeNextState();
                    TargetPoint = TargetPoint.GetComponent<CatWaitPosition>().getNextMovePoint();
                    // Clearing IsMoveCompleted lets Update move the cat again toward the new
                    // marker.
                    TargetPoint.SetActive(true);
                    IsMoveCompleted = false;
                })
                .AddTo(this);
        }

        ///----------------------------
        /// <summary>
        /// 更新
        /// </summary>
        ///----------------------------
        void Update()
        {
            // SSRoot is only found after WaitPointProvider is set, and initializeCat sets it
            // together with PauseProvider, so PauseProvider is assigned by the time this runs.
            if (SSRoot != null && !IsMoveCompleted && !PauseProvider.isPause())
            {
                transform.position = Vector2.MoveTowards(transform.position, FluctuationPosition, MoveSpeed);
                // Setting z to y orders depth by height on screen.
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);

                // Lerp clamps t to 0..1. For example, local y of 320 gives 0.7, 0 gives 0.85 and
                // -320 or lower gives 1.0, so cats lower on screen are drawn larger.
                var scale = Mathf.Lerp(0.7f, 1f, (320 - transform.localPosition.y) / 640);
                transform.localScale = new Vector3(scale, scale, 1);

                // Anything closer than 0.1 units counts as arrival, because MoveTowards takes
                // steps of at most MoveSpeed.
                if (Vector2.Distance(transform.position, FluctuationPosition) < 0.1f)
                {
                    if (Leaving)
                    {
                        Leaving = false;
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        TargetPoint.SetActive(false);
                    }



                    // Movement stops here until the move-next step or requestLeave clears the
                    // flag.
                    IsMoveCompleted = true;
                }
            }
        }
    }
}
