/*
 * Unity component that only stores integer X and Y coordinates.
 */
using UnityEngine;

public class Caldron : MonoBehaviour
{
    public int X{get;set;}
    public int Y{get;set;}
}
