/*
 * Power-up bit flags; none is 0, and each power-up owns one bit so several can be active at once.
 */
using System;

[System.Flags][System.Serializable]
public enum PowerUpFlags
{
	none				= 0,
	speed_bomb			= 0x01,
	coin_magnet			= 0x02,
	time_slow 			= 0x04,
	coin_doubler 		= 0x08,
	flip_world			= 0x10,
	super_size_invincible = 0x20,
	save_me				= 0x40
}
