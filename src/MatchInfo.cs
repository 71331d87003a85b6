using System.Collections.Generic;
using Lanvolio.Game.Shared;
using UnityEngine;

/// <summary>
/// Holds a run of matched nodes with its bounds; validMatch is false while the list is null.
/// </summary>
public class MatchInfo
{
	public List<Node> match;
	public int matchStartX;
	public int matchEndX;
	public int matchEndY;
	public int matchStartY;
	
	public bool validMatch {
		get{ return match != null;}
	}
}
