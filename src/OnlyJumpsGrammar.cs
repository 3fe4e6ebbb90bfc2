/// <summary>
/// Jump-only rhythm grammar: '-' beats become 'J', 'j' or 'w', '_' becomes 'w', and other
/// characters stay. A group is either a single 'j' or one or two 'J' followed by a walk. A 'J'
/// followed by 'j' always gets the pair 'jj' before that walk.
/// </summary>
public class OnlyJumpsGrammar: GenericActionsGrammar
{
    public OnlyJumpsGrammar()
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
						state = ChooseRandomState(new ParseState[] { ParseState.Jump1, ParseState.imJumpLeft1 });
						beat--;
						break;
					case ParseState.Walk:
						charArray[beat] = 'w';
						state = ParseState.start;
						break;
					case ParseState.Jump1:
						charArray[beat] = 'J';
						if (difficulty == GjDifficulty.Easy)
						{
							state = ChooseRandomState(new ParseState[] { ParseState.Walk, ParseState.imJumpRight1 });
						}
						else
						{
							// Off Easy, a 'J' is never followed straight by a walk, so 'JJjjw' and
							// 'Jjjw' are the two shapes.
							state = ChooseRandomState(new ParseState[] { ParseState.Jump2, ParseState.imJumpRight1 });
						}
						break;
					case ParseState.Jump2:
						charArray[beat] = 'J';
						state = ParseState.imJumpRight1;
						break;
					// A lone 'j' returns to start with no walk, so '--' can become 'jj' made of
					// two single groups.
					case ParseState.imJumpLeft1:
						charArray[beat] = 'j';
						state = ParseState.start;
						break;
					case ParseState.imJumpRight1:
						charArray[beat] = 'j';
						state = ParseState.imJumpRight2;
						break;
					case ParseState.imJumpRight2:
						charArray[beat] = 'j';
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
