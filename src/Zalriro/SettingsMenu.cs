/*
 * Shows GameSettings.CalibrationTime, lets two buttons step it by one, and runs a timing test that
 * overwrites it. The test button locks the back button and sets IsCalibrationTestStarted, which
 * plays the test BGM and records the play position at each Z press until the track stops.
 * calibrationResult turns those times into a signed offset in hundredths of a second and unlocks
 * the menu. The displayed number is refreshed by polling the setting each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Zalriro
{
    public class SettingsMenu : MyMonoBehaviour
    {
        /// <summary>
        /// Scales an offset in seconds to the stored integer unit, so 0.07 s becomes 7.
        /// </summary>
        const float Calibration_Dicimal_Place = 100;

        [SerializeField]
        Text CalibrationText;

        [SerializeField]
        Button CalibrationLeftButton;

        [SerializeField]
        Button CalibrationRightButton;

        [SerializeField]
        Button CalibrationTestButton;

        [SerializeField]
        GameObject CalibrationFilter;

        [SerializeField]
        AudioSource CalibrationTestBGM;

        [SerializeField]
        Button BackButton;

        ReactiveProperty<bool> IsCalibrationTestStarted { get; set; }

        void updateCalibrationValue(int value)
        {
            // Both buttons and the test write the setting only through here, keeping it within
            // -100 to 100, so stepping past 100 leaves it at 100.
            GameSettings.CalibrationTime = UnityEngine.Mathf.Clamp(value, -100, 100);
        }

        void onUpdateCalibrationValue(int value)
        {
            this.CalibrationText.text = value.ToString();
        }

        IObservable<Unit> playCalibrationBGMAsync()
        {
            UniqueComponent<MusicPlayer>.Instance.Play(this.CalibrationTestBGM, false);
            return this.UpdateAsObservable()
                .Where(_ => { return !CalibrationTestBGM.isPlaying; }) //曲が終わるまで監視
                .Do(_ =>
                {
                    UniqueComponent<MusicPlayer>.Instance.Stop();
                });
        }

        /// <summary>
        /// Emits one list of BGM times once the track stops, empty if Z was never pressed; the BGM
        /// starts as soon as this chain is built, because playCalibrationBGMAsync is called here.
        /// </summary>
        IObservable<IList<float>> calibrationAsync()
        {
            CalibrationFilter.SetActive(true);

            return this.UpdateAsObservable()
                .Where(_ => Input.GetKeyDown(KeyCode.Z))
                .Select(x => CalibrationTestBGM.time)
                .TakeUntil(playCalibrationBGMAsync())
                .ToList();
        }

        void calibrationResult(IList<float> result)
        {
            IsCalibrationTestStarted.Value = false;
            CalibrationFilter.SetActive(false);
            BackButton.interactable = true;

            if (result.Count() < 1) return;

            float[] referenceValues = new[] { 0, 2, 4, 6, 8f };
            int zeroMinusCount = result.Where(x => x < referenceValues.OrderBy(y => Mathf.Abs(x - y)).First()).Count();
            int zeroPlusCount = result.Where(x => x > referenceValues.OrderBy(y => Mathf.Abs(x - y)).First()).Count();
            // Taps at 2.1, 4.05 and 5.95 lie 0.1, 0.05 and 0.05 from their nearest beats,
            // averaging about 0.067; two late taps outnumber one early tap, so the sign stays
            // positive, and ×100 rounds to 7.
            var time = result.Select(x => referenceValues.Min(y => Mathf.Abs(x - y))).Average() * (zeroPlusCount >= zeroMinusCount ? 1 : -1);

            updateCalibrationValue(Mathf.RoundToInt(time * Calibration_Dicimal_Place));
        }

        void Start()
        {
            this.ObserveEveryValueChanged(a => GameSettings.CalibrationTime)
                .Subscribe(onUpdateCalibrationValue)
                .AddTo(this);

            CalibrationLeftButton.onClickAndSoundPlayAsObservable("Cursor")
                .Select(a => GameSettings.CalibrationTime - 1)
                .Subscribe(updateCalibrationValue)
                .AddTo(this);

            CalibrationRightButton.onClickAndSoundPlayAsObservable("Cursor")
                .Select(a => GameSettings.CalibrationTime + 1)
                .Subscribe(updateCalibrationValue)
                .AddTo(this);


            IsCalibrationTestStarted = new ReactiveProperty<bool>();

            // Skip(1) drops the initial false, and Where drops the reset to false in
            // calibrationResult, so only a button press starts a run.
            IsCalibrationTestStarted.Skip(1)
                .Where( a => a)
                .SelectMany(a => calibrationAsync())
                .RepeatUntilDestroy(this)
                .Subscribe(calibrationResult)
                .AddTo(this);

            CalibrationTestButton.onClickAndSoundPlayAsObservable("Button")
                .Subscribe(a =>
                {
                    BackButton.interactable = false;
                    IsCalibrationTestStarted.Value = true;
                })
                .AddTo(this);

            BackButton.onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(a =>
                {
                    MenuController.Instance.popActiveMenu();
                })
                .AddTo(this);
        }
    }
}
