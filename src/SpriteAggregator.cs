/*
 * Contract for gathering source textures and sprite frames, given delegates that map GUIDs to
 * paths, load assets and map paths back to GUIDs.
 */
using System;
using UnityEngine;

public interface ISpriteAggregator
{
    void Aggregate( PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid );
    Texture2D[]		SourceTextures{ get; }
    CSpriteFrame[]	SpriteFrames{ get; }
}

public delegate UnityEngine.Object LoadAssetDelegate( string path, Type type );
public delegate string PathFromGUIDDelegate( string path );
