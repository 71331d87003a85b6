/*
 * Describes one board cell: its position, occupancy, barrier and net flags, spawn role, image name
 * and the piece it holds.
 */
using UnityEngine;

namespace Lanvolio.Game.Shared
{
	public class Node
	{
		public bool INVALID;

		public Vector2 Position { get; set; }
		public bool Busy { get; set; }
		public bool IsBarrier { get; set; }
		public string ImageName { get; set; }
		public PieceBehaviour ball { get; set; }
		public bool SpawnPoint { get; set; }
		public bool HasNet { get; set; }
	}
}
