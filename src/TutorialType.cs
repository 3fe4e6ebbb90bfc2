/*
 * Tutorial kinds, stored as serializable values. maxTypes stays last, so with three tutorials it
 * equals 3, and any new tutorial must go before it to keep that count.
 */
using System;

[System.Serializable]
public enum TutorialType
{									// C2 Tutorial names --> final game name
	jump, 							// Jump into the Sky (Press)  ---> "Press" to Jump
	duck, 							// Duck Behind the Pillar     ---> "Slide" to Duck
	aberration, 					// To Shift                   ---> "SWIPE" to Shift

	maxTypes                        // temp. to close the enum, any additional enums must be added above this.
}
