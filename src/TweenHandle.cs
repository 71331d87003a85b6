/*
 * Collects the UITweener components on its GameObject into a list at Start; Awake does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TweenHandle : MonoBehaviour
{
    List<UITweener> m_tween;
    
    // Use this for initialization
    void Start ()
    {
        m_tween = GetComponents<UITweener>().ToList();
    }

    void Awake()
    {
        
    }
}
