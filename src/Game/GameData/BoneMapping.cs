/*
 * A serializable bone mapping type that declares no members.
 */
using System;
using Onyx;

namespace Game.GameData
{
	[Serializable]
	public class BoneMapping
	{
	}
}
