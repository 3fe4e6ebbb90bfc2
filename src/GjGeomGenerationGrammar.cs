/// <summary>
/// Grammar choices that restrict which obstacle actions get generated.
/// </summary>
public enum GjGeomGenerationGrammar
{
	GenericActionsGrammar,
	NoAberrationsGrammar,
	OnlyJumpsGrammar,
	OnlyJumpsNoAberrationsGrammar,
	OnlyDucksGrammar,
	OnlyDucksNoAberrationsGrammar,
	OnlyAberrationsGrammar
}
