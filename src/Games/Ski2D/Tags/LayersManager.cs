/*
 * Two static tables map layer and tag enum values to the name strings used for Unity layers and
 * tags. Each is filled once by its static constructor before first use.
 */
using System.Collections.Generic;

namespace H.Games.Ski2D.Tags
{
	public static class LayersManager
	{
		public static Dictionary<LayersType, string> layers;

		static LayersManager()
		{
			layers = new Dictionary<LayersType, string>();
			layers.Add(LayersType.TopCollider, "Layer1");
			layers.Add(LayersType.Player, "Layer2");
			layers.Add(LayersType.Ski, "Layer3");
			layers.Add(LayersType.Enemy, "Layer4");
			layers.Add(LayersType.IgnoredCollision, "Layer5");
		}
	}

	public static class TagManager
	{
		public static Dictionary<TagType, string> tags;

		static TagManager()
		{
			tags = new Dictionary<TagType, string>();
			tags.Add(TagType.Controller, "Tag1");
			tags.Add(TagType.Collider, "Tag2");
			tags.Add(TagType.UI, "Tag3");
			tags.Add(TagType.Gamestate, "Tag4");
			tags.Add(TagType.IceTrail, "Tag5");
			tags.Add(TagType.Enemy, "Tag6");
			// "MainCamera" and "Player" are Unity's built-in tag names; the other entries use
			// project-defined tags.
			tags.Add(TagType.MainCamera, "MainCamera");
			tags.Add(TagType.Player, "Player");
		}
	}
}
