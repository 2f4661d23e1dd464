using UnityEngine;


using AnimationOrTween;
