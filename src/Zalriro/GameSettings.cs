/*
 * Keeps two user settings, a tap-sound flag and a calibration time, in PlayerPrefs with a static
 * in-memory cache. The static constructor loads both once. Each setter updates the cache and
 * PlayerPrefs together, and CalibrationTime reads only the cache.
 */
using UnityEngine;

namespace Zalriro
{
	/////////////////////
	// Application settings
	////////////////////

	internal static class GameSettings
    {
        #region Calibration And Sound

        public const float Calibration_Dicimal_Place    = 100f;
        private const string Settings_Tap_Sound_Enable  = "Settings_Tap_Se";
        private const string Settings_Calibration_Time  = "Settings_Calibration_Time";

        private static bool TapSoundCache;
        private static int CalibrationTimeCache;

        static GameSettings()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run the flag starts
            // false and the calibration time starts at 0.
            TapSoundCache       = PlayerPrefs.GetInt(Settings_Tap_Sound_Enable) == 1;
            CalibrationTimeCache = PlayerPrefs.GetInt(Settings_Calibration_Time);
        }

        public static bool TapSound
        {
            get
            {
                // タップ音が二重になるため、フレームワーク側の再生を停止
                // そのため、常に無効を返す
                return false;
            }
            set
            {
                TapSoundCache = value;

                // フレームワーク側の再生を停止しているので、設定を保存するだけ
                PlayerPrefs.SetInt(Settings_Tap_Sound_Enable, value ? 1 : 0);
            }
        }

        public static int CalibrationTime
        {
            get
            {
                return CalibrationTimeCache;
            }
            set
            {
                CalibrationTimeCache = value;
                // Written to PlayerPrefs on every assignment. Unity persists it on application
                // quit or on an explicit PlayerPrefs.Save.
                PlayerPrefs.SetInt(Settings_Calibration_Time, value);
            }
        }
        #endregion
	}
}
