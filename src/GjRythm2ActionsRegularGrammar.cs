using UnityEngine;

/**
 * This class takea a rythm pattern and generates a string of actions needed to complete the pattern
 */

#region Regular grammar

/**
 * Base class for the grammars that turn a rythm pattern into actions
 */
public abstract class GjRythm2ActionsRegularGrammar
{
    #region public API
    /**
      * Tries to generate a string from the given grammar and the given rythm pattern
      */
    public abstract string GenerateActions(string rythmPattern, GjDifficulty difficulty);
    #endregion
}
#endregion
