/*
 * Holds only the value-type record BdData for one building: string and integer references, level,
 * placement and sprite values, durability and experience counter pairs, a set of state flags, and
 * working-time fields, with no methods or logic.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using Ionic.Zip;

using UnityEngine;

public static class SaveData
{
	public struct BdData
	{
		public string					refBdType;
		public int						refBdIndex;
		public int						refProductType;
		public int						refProductIndex;
		public int						curBdState;
		public int						bdKey;
		public int						bdLevel;
		public bool						rotated;
		/// <summary>
		/// Vector3 here and Color below are Unity types, so this record depends on the UnityEngine
		/// import.
		/// </summary>
		public Vector3					buildTilePos;
		public float					sprBdWidth;
		public float					sprBdHeight;
		public Color					sprBdOriginColor;
		public bool						tutorialBd;
		public int						durability;
		public int						durabilityMax;
		public int						exp;
		public int						expMax;
		public bool						building;
		public bool						working;
		public bool						upgrading;
		public bool						harvesting;
		public bool						rewarding;
		public bool						rottened;
		public bool						mWorkingAnimation;
		public DateTime					workingStartTime;
		public float					mWorkingTime;
		public float					workingTimeMax;
		public bool						mResultAnimation;
		public string					resultAtlasName;
		public string					resultSpriteName;
		public	string					faceUrl;
		public int						socialType;
	}
}
