/*
 * Difficulty bit flags that combine with OR; for example, Easy | Hard is 0x05.
 */
using System;

[System.Flags]
public enum DifficultyFlags
{
	Easy = 0x01,
	Medium = 0x02,
	Hard = 0x04	
}
