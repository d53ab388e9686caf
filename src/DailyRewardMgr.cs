/*
 * Pays soft cash once per calendar day to a signed-in player with loaded game data.
 * InitDailyReward asks CheckDailyReward for the streak position, adds the matching amount, then
 * stamps today's date and saves. ConsecutiveDays and MoneyEarned keep that result for later
 * readers such as DailyRewardEvaluator.
 */
using System;
using UnityEngine;

public class DailyRewardMgr
{
    private int moneyEarned;
    private int consecutiveDays;

    public void InitDailyReward()
    {
        // si no el han cargado no hacer nada
        if (PlayerAccount.GameData == null)
        {
            return;
        }

        /* DAILY REWARD */

        // si no esta logeado no se hace nada.
        if (!Social.localUser.authenticated)
        {
            return;
        }


        // A never-set date is treated as today, so a first launch pays nothing, since
        // CheckDailyReward then sees zero days.
        if (PlayerAccount.GameData.LastDailyReward == DateTime.MinValue)
        {
            // no se ha dado nunca

            PlayerAccount.GameData.LastDailyReward = DateTime.Now.Date;
        }

        this.consecutiveDays = CheckDailyReward();
        
        if (consecutiveDays > 0)
        {
            GameData data = PlayerAccount.GameData;
            //dar premio
            switch (consecutiveDays)
            {
                // Streak positions 1 to 4 pay 100, 200, 300 and 500.
                case 1:
                    moneyEarned = 100;
                    break;
                case 2:
                    moneyEarned = 200;
                    break;
                case 3:
                    moneyEarned = 300;
                    break;
                case 4:
                    moneyEarned = 500;
                    break;
            }
            data.PlayerSoftCash += moneyEarned;

            // Stamping after paying makes a second launch on the same day see zero days and pay
            // nothing.
            UpdateDailyReward();
            ConfigParams.Instance.ConsecutiveDays = consecutiveDays;
        }
        else
        {
            UpdateDailyReward();
        }
    }

    public void UpdateDailyReward()
    {
        GameData data = PlayerAccount.GameData;
        data.LastDailyReward = DateTime.Now.Date;
        data.Save();
    }

    private int CheckDailyReward()
    {
        // si no esta logeado no se hace nada.
        if (!Social.localUser.authenticated)
        {
            return 0;
        }

        GameData data = PlayerAccount.GameData;

        if (data == null)
        {
            return 0;
        }

        int daysDiff = (DateTime.Now.Date - data.LastDailyReward).Days;

        if (daysDiff >= 1 && data.LastDailyReward != DateTime.MinValue)
        {
            if (daysDiff == 1)
            {
                // A stored streak of 3 gives position 4 and becomes 4; a stored 4 gives (4 % 4) +
                // 1 = 1, so the fifth day in a row pays the day-one amount again.
                int value = (data.ConsecutiveDays % 4) + 1;
                data.ConsecutiveDays++;
                return value;
            }

            // A gap of two or more days restarts the streak at day one.
            data.ConsecutiveDays = 1;
            return 1;
        }

        if (data.LastDailyReward == DateTime.MinValue)
        {
            UpdateDailyReward();
        }


        return 0;
    }

    public int ConsecutiveDays
    {
        get
        {
            return consecutiveDays;
        }
    }

    public int MoneyEarned
    {
        get
        {
            return moneyEarned;
        }
    }
}
