/*
 * Ordered levels from None (zero) through Always (four), implicitly numbered.
 */
using UnityEngine;

public enum Rate
{
	None,
	LowRate,
	MedRate,
	HighRate,
	Always
}
