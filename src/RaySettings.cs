/*
 * Asset holding ray colour data: display settings per colour, mixing recipes for rays that meet,
 * and split recipes for coloured mirrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu]
public class RaySettings : ScriptableObject
{
	[Serializable]
	public class MixRecipe
	{
		public RayColor OutColor;
		public RayColor[] InColors;
	}

	[Serializable]
	public class SplitRecipe
	{
		public RayColor Mirror;
		public RayColor In;
		public RayColor OutAbsorbed;
		public RayColor OutReflected;
	}

	public RayViewSettings[] MaterialColors;

	[SerializeField, FormerlySerializedAs("Recipes")]
	MixRecipe[] _mixRecipes;
	[SerializeField]
	SplitRecipe[] _splitRecipes;

	/// <summary>
	/// Returns null when no entry exists for the colour.
	/// </summary>
	public RayViewSettings Settings(RayColor color) => MaterialColors.FirstOrDefault(m => m.Color == color);

	/// <summary>
	/// Duplicates are removed and the rest sorted before matching a recipe's sorted InColors
	/// exactly. With no match, a single colour passes through and anything else, empty input
	/// included, becomes White, so Red plus Red gives Red.
	/// </summary>
	public RayColor ResultColor(IEnumerable<RayColor> inColors)
	{
		inColors = inColors.Distinct().OrderBy(c => c);
		var found = _mixRecipes.FirstOrDefault(recipe => recipe.InColors.OrderBy(c => c).SequenceEqual(inColors));
		if (found == null)
			return inColors.Count() == 1 ? inColors.First() : RayColor.White;
		return found.OutColor;
	}

	public bool TrySolveSplit(RayColor inColor, RayColor mirrorColor, out RayColor absorbedColor, out RayColor reflectedColor)
	{
		absorbedColor = RayColor.None;
		reflectedColor = RayColor.None;

		// A mirror of the ray's own colour, or a White mirror, reflects the whole ray and absorbs
		// nothing. With no recipe, both outputs stay None and false is returned.
		if (mirrorColor == inColor || mirrorColor == RayColor.White)
		{
			reflectedColor = inColor;
			return true;
		}

		var recipe = _splitRecipes.FirstOrDefault(r => r.Mirror == mirrorColor && r.In == inColor);

		if (recipe == null)
			return false;

		absorbedColor = recipe.OutAbsorbed;
		reflectedColor = recipe.OutReflected;
		return true;
	}
}
