using System;
using UnityEngine;

namespace Assets.Scripts.Home.UI
{
    // The mystery shop's daily refresh, at midnight UTC: the manual refresh price starts over and the next visit
    // draws new offers. GetRemainTime() is the time left until then, as "hh:mm:ss".
    public class ServerTimeDirector : MonoBehaviour
    {
        public static ServerTimeDirector mInstance;

        private const string refreshDayKey = "Mystery_Refresh_Day";

        void Awake()
        {
            mInstance = this;
            CheckDailyRefresh();
        }

        void OnDestroy()
        {
            mInstance = null;
        }

        void Update()
        {
            CheckDailyRefresh();
        }

        private void CheckDailyRefresh()
        {
            string today = DateTime.UtcNow.ToString("yyyyMMdd");
            if (PlayerPrefs.GetString(refreshDayKey, string.Empty) != today)
            {
                PlayerPrefs.SetString(refreshDayKey, today);
                UserdataController.SetMysteryRefreshIndex(0);
                UserdataController.SetMysteryRefreshLastResult(string.Empty);
            }
        }

        public string GetRemainTime()
        {
            TimeSpan remain = DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow;
            return ((int)remain.TotalHours).ToString("00") + ":" + remain.Minutes.ToString("00") + ":" + remain.Seconds.ToString("00");
        }
    }
}
