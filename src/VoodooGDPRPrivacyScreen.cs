/*
 * A MonoBehaviour with two Inspector-assigned buttons, _playBtn and _learnMoreBtn, and no
 * behavior.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;





public class VoodooGDPRPrivacyScreen : MonoBehaviour
{


    [SerializeField]
    Button _playBtn;

    [SerializeField]
    Button _learnMoreBtn;


    
    
}
