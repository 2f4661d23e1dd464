// Stands in for the NGUI UI library: UIFont, a bitmap font (a data holder: nothing is drawn).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
