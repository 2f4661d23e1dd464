/*
 * Declares promotion kinds, with none as zero and so the default value of unset fields.
 */
using UnityEngine;

public enum EPromoType
{
	none = 0,
	discount,
	sale,
	info,
}
