/*
 * Object category bit flags that combine with OR; for example, real | random is 0x05.
 */
using System;

[System.Flags]
public enum ObjectFlags
{
	real = 0x01,
	fantasy = 0x02,
	random = 0x04
}
