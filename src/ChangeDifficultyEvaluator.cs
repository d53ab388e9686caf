/*
 * Makes an incentive apply at its own priority when the difficulty is Normal or above and each of
 * the last three recorded death scores stayed under 5000; any other case returns -1.
 */
using System.Collections.Generic;

public class ChangeDifficultyEvaluator : PriorityEvaluator
{
    private const int MIN_SCORE = 5000;
    private const int PLAYS = 3;
    private const DifficultyType MIN_DIFFICULTY = DifficultyType.Normal;

    public override int Evaluate(Incentive incentive)
    {
        List<int> deathScores = GameLogic.Instance.GetDeathScores();

        if (DifficultyParameters.Instance.CurrentDifficulty >= MIN_DIFFICULTY)
        {
            if (deathScores.Count >= PLAYS)
            {
                // no es el inicial y has jugado al menos 3 partidas
                int count = 0;

                for (int i = 0; i < PLAYS; i++)
                {
                    // Reads from the newest score backward: i = 0 checks the last entry and i = 2
                    // the third from the end.
                    if (deathScores[deathScores.Count - 1 - i] < MIN_SCORE)
                    {
                        count++;
                    }
                }

                if (count == PLAYS)
                {
                    return incentive.Priority;
                }

            }
        }

        return -1;
    }
}
