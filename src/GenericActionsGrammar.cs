/*
 * Rewrites a rhythm pattern into a string of action letters by running a random state machine over
 * each run of '-' characters. Characters other than '-' end the current run and reset the machine,
 * and '_' becomes 'w'. Each '-' gets a jump ('J', 'j'), roll ('R', 'r') or walk ('w') letter.
 * ChooseRandomState picks every next state, and the difficulty decides which branches the first
 * action of a run may take. The output is always as long as the input.
 */
using UnityEngine;

public class GenericActionsGrammar : GjRythm2ActionsRegularGrammar
{
    protected enum ParseState { start, Jump1, Jump2, imJumpLeft1, imJumpRight1, imJumpRight2,
                      Roll1, Roll2, imRollLeft1, imRollRight1, imRollRight2, imRollRight3, Walk, end };

    /// <summary>
    /// Kept as a field across loop passes so that a chosen state carries over to the next '-'
    /// character; it is reset to start at the top of every call.
    /// </summary>
    protected ParseState state;

    public override string GenerateActions(string rythmPattern, GjDifficulty difficulty)
    {
        state = ParseState.start;

        char[] rythmCharStr = rythmPattern.ToCharArray();
        int i = 0;
        // Trace of "---" on a difficulty other than Easy: start picks Jump1 and writes 'J', which
        // picks Jump2 and writes 'J', which moves to imJumpRight1 and writes 'j', giving "JJj".
        while (state != ParseState.end)
        {
            if (i >= rythmCharStr.Length)
            {
                state = ParseState.end;
                break;
            }

            // Any non-'-' character breaks a sequence, so a multi-step action never spans a gap in
            // the pattern.
            if (rythmCharStr[i] != '-')
            {
                if (rythmCharStr[i] == '_')
                    rythmCharStr[i] = 'w';
                state = ParseState.start;
                i++;
                continue;
            }
            switch (state)
            {
                case ParseState.start:
                    // Walk is not among these options, so the first '-' of each run always gets an
                    // action letter.
                    state = ChooseRandomState(new ParseState[4] { ParseState.Jump1, ParseState.Roll1, ParseState.imJumpLeft1, ParseState.imRollLeft1 });
                    // Cancels the i++ at the end of the loop so the same '-' is processed again in
                    // the newly chosen state.
                    i--;
                    break;
                case ParseState.Walk:
                    rythmCharStr[i] = 'w';
                    state = ParseState.start;
                    break;
                case ParseState.Jump1:
                    rythmCharStr[i] = 'J';
                    // On Easy a ground jump is never doubled; it is followed by a walk or by the
                    // in-air jump chain.
                    if (difficulty == GjDifficulty.Easy)
                        state = ChooseRandomState(new ParseState[2] { ParseState.Walk, ParseState.imJumpRight1 });
                    else
                        state = ChooseRandomState(new ParseState[2] { ParseState.Jump2, ParseState.imJumpRight1 });
                    break;
                case ParseState.Jump2:
                    rythmCharStr[i] = 'J';
                    state = ParseState.imJumpRight1;
                    break;
                case ParseState.imJumpLeft1:
                    rythmCharStr[i] = 'j';
                    state = ParseState.start;
                    break;
                case ParseState.imJumpRight1:
                    rythmCharStr[i] = 'j';
                    state = ParseState.imJumpRight2;
                    break;
                case ParseState.imJumpRight2:
                    rythmCharStr[i] = 'j';
                    state = ParseState.Walk;
                    break;
                case ParseState.Roll1:
                    rythmCharStr[i] = 'R';
                    if (difficulty == GjDifficulty.Easy)
                        state = ChooseRandomState(new ParseState[2] { ParseState.Walk, ParseState.imRollRight1 });
                    else
                        state = ChooseRandomState(new ParseState[2] { ParseState.Roll2, ParseState.imRollRight1 });
                    break;
                case ParseState.Roll2:
                    rythmCharStr[i] = 'R';
                    if (difficulty == GjDifficulty.Medium)
                        state = ChooseRandomState(new ParseState[2] { ParseState.Walk, ParseState.imRollRight2 });
                    else
                        state = ChooseRandomState(new ParseState[2] { ParseState.Walk, ParseState.imRollRight2 });
                    break;
                case ParseState.imRollLeft1:
                    rythmCharStr[i] = 'r';
                    state = ParseState.start;
                    break;
                case ParseState.imRollRight1:
                    rythmCharStr[i] = 'r';
                    state = ChooseRandomState(new ParseState[2] { ParseState.Walk, ParseState.imRollRight2 });
                    break;
                case ParseState.imRollRight2:
                    rythmCharStr[i] = 'r';
                    state = ChooseRandomState(new ParseState[2] { ParseState.Walk, ParseState.imRollRight3 });
                    break;
                case ParseState.imRollRight3:
                    rythmCharStr[i] = 'r';
                    state = ParseState.Walk;
                    break;
            }
            i++;
        }

        // Copies the edited characters into a string one at a time, keeping any character the loop
        // left unchanged.
        string stochasticActions = string.Empty;
        for (int k = 0; k < rythmCharStr.Length; k++)
            stochasticActions += rythmCharStr[k];

        GjDebug.Log(stochasticActions + " : len=" + stochasticActions.Length);
        return stochasticActions;
    }

    /// <summary>
    /// Picks a state weighted by chances when chances has one entry per state, and otherwise picks
    /// uniformly. With chances {1, 3}, the total is 4. A draw of 2.5 passes the first cumulative
    /// value of 1 and stops at 4, so it returns states[1].
    /// </summary>
    protected ParseState ChooseRandomState(ParseState[] states, float[] chances = null)
    {
        if (chances != null && states.Length == chances.Length)
        {
            //first sum up the total weight
            float totalChance = 0.0f;
            for (int i = 0; i < chances.Length; i++)
                totalChance += chances[i];
            //select value
            float cumulativeChance = 0.0f;
            float chance = Random.Range(0.0f, totalChance);
            for (int i = 0; i < chances.Length; i++)
            {
                cumulativeChance += chances[i];
                if (chance <= cumulativeChance)
                    return states[i];
            }
        }
        // The integer overload of Random.Range excludes its maximum, so the index stays within 0
        // to states.Length - 1.
        return states[Random.Range(0, states.Length)];
    }
}
