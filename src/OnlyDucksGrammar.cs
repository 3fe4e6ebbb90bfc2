/// <summary>
/// Roll-only rhythm grammar: '-' beats become 'R', 'r' or 'w', '_' becomes 'w', and other
/// characters stay. A group is either a single 'r' or one or two 'R' followed by up to three 'r'
/// and a closing walk.
/// </summary>
public class OnlyDucksGrammar: GenericActionsGrammar
{
    public OnlyDucksGrammar()
	{
	}

	public override string GenerateActions(string rythmPattern, GjDifficulty difficulty)
	{
		state = ParseState.start;
		char[] charArray = rythmPattern.ToCharArray();
		int beat = 0;
		while (state != ParseState.end)
		{
			if (beat >= charArray.Length)
			{
				state = ParseState.end;
			}
			else if (charArray[beat] != '-')
			{
				if (charArray[beat] == '_')
				{
					charArray[beat] = 'w';
				}
				state = ParseState.start;
				beat++;
			}
			else
			{
				switch (state)
				{
					case ParseState.start:
						// The 'r' start is a one-beat group that returns to start with no walk
						// after it.
						state = ChooseRandomState(new ParseState[] { ParseState.Roll1, ParseState.imRollLeft1 });
						beat--;
						break;
					case ParseState.Walk:
						charArray[beat] = 'w';
						state = ParseState.start;
						break;
					case ParseState.Roll1:
						charArray[beat] = 'R';
						// Easy never reaches a second 'R'; other difficulties choose between a
						// second 'R' and the 'r' chain.
						if (difficulty == GjDifficulty.Easy)
						{
							state = ChooseRandomState(new ParseState[] { ParseState.Walk, ParseState.imRollRight1 });
						}
						else
						{
							state = ChooseRandomState(new ParseState[] { ParseState.Roll2, ParseState.imRollRight1 });
						}
						break;
					case ParseState.Roll2:
						charArray[beat] = 'R';
						// Both branches offer the same two states, so difficulty makes no
						// difference here.
						if (difficulty == GjDifficulty.Medium)
						{
							state = ChooseRandomState(new ParseState[] { ParseState.Walk, ParseState.imRollRight2 });
						}
						else
						{
							state = ChooseRandomState(new ParseState[] { ParseState.Walk, ParseState.imRollRight2 });
						}
						break;
					case ParseState.imRollLeft1:
						charArray[beat] = 'r';
						state = ParseState.start;
						break;
					// Each 'r' state may end in a walk or go one step deeper, and the third 'r'
					// always ends with a walk. On Easy, '-----' can give 'Rrrw' and then a new
					// group at the last beat.
					case ParseState.imRollRight1:
						charArray[beat] = 'r';
						state = ChooseRandomState(new ParseState[] { ParseState.Walk, ParseState.imRollRight2 });
						break;
					case ParseState.imRollRight2:
						charArray[beat] = 'r';
						state = ChooseRandomState(new ParseState[] { ParseState.Walk, ParseState.imRollRight3 });
						break;
					case ParseState.imRollRight3:
						charArray[beat] = 'r';
						state = ParseState.Walk;
						break;
				}
				beat++;
			}
		}
		string result = string.Empty;
		for (int i = 0; i < charArray.Length; i++)
		{
			result += charArray[i];
		}
		GjDebug.Log(result + " : len=" + result.Length);
		return result;
	}
}
