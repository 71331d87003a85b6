/*
 * Reads a Tiled JSON map from Resources into layer and tileset objects and passes them
 * synchronously to an optional callback; nothing is returned, so without a callback the result is
 * discarded.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class ImportTiledJson
{

	public static void LoadMap (string mapName, Action<List<TiledLayers>, List<TiledTileSet>> onLoadCompleted = null)
	{


		// Only the part before the first dot is used as the resource path, so level1.json loads
		// level1.
		string json = Resources.Load<TextAsset> (mapName.Split ('.') [0]).text;

		var N = JSON.Parse (json);

		List<TiledLayers> layers = new List<TiledLayers> ();
		List<TiledTileSet> tileSets = new List<TiledTileSet> ();

		int length = N ["layers"].AsArray.Count;
		for (int i = 0; i < length; i++) {
			TiledLayers layer = new TiledLayers ();
			int W = N ["layers"] [i] ["width"].AsInt;
			int H = N ["layers"] [i] ["height"].AsInt;
			layer.Width = W;
			layer.Height = H;

			layer.Name = N ["layers"] [i] ["name"].ToString();
			// Data is sized width times height; a data array with more entries than that throws
			// IndexOutOfRangeException.
			layer.Data = new int[W * H];

			JSONArray data = N ["layers"] [i] ["data"].AsArray;

			if (N ["layers"] [i] ["Title"] != null)
				layer.Title = N ["layers"] [i] ["Title"].ToString ();

			for (int j = 0; j < data.Count; j++) {
				layer.Data [j] = data [j].AsInt;
			}

			layers.Add (layer);
		}

		int lengthTilesets = N ["tilesets"].AsArray.Count;

		for (int i = 0; i < lengthTilesets; i++) {
			TiledTileSet tileSet = new TiledTileSet ();
			// ID holds the tileset's firstgid, the first global tile id it covers.
			tileSet.ID = N ["tilesets"] [i] ["firstgid"].AsInt;
			// Image holds the tileset name with its JSON quotes removed.
			tileSet.Image = N ["tilesets"] [i] ["name"].ToString().Replace("\"", string.Empty);
			tileSet.ImagemHeight = N ["tilesets"] [i] ["imageheight"].AsInt;
			tileSet.ImagemWidth = N ["tilesets"] [i] ["imagewidth"].AsInt;
			tileSets.Add (tileSet);
		}

		if (onLoadCompleted != null)
			onLoadCompleted (layers, tileSets);
	}

}

public class TiledLayers
{
	public int Width { get; set; }
	public int Height { get; set; }

	public int[] Data { get; set; }

	public string Name { get; set; }

	public string Title { get;set; }
}

public class TiledTileSet
{
	public int ID { get; set; }

	public string Image { get; set; }

	public int ImagemWidth { get; set; }

	public int ImagemHeight { get; set; }

	public string[] introImages { get; set; }
}
