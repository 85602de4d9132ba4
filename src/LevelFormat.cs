using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using System.Xml.XPath;

/* 
 ORB Level File Format 
 set of classes that encode and decode the custom compact binary format for ORB level data
 some helper functions to grok level design data from ORB scenes, and load null scenes with level data from files
 
 to write a level file from a scene, use these two functions:
 LevelFormat.SaveLevel( LevelFormat fmt )		// call this to encode the scene into a byte stream
 LevelFormat.InitWrite()						// call this to initialize LevelFormat object for writing
 to read a level file and make a scene use this function:
 LevelFormat.OpenLevel( LevelFormat fmt )		// call this to decode LevelFormat stream into a scene
 LevelFormat.OpenLevelResource( string path )	// call this to decode resource file into a scene
 LevelFormat.InitRead( byte[] b )				// call this to initialize LevelFormat object for reading
 
 LevelFormat buffer is stored as:
	int version			// currently 7

	float goldTime		// gold goal in seconds
	float silverTime	// silver goal in seconds
	string levelName	// internal name
	string intro		// intro cut scene file
	string outro		// outro cut scene file
	string id			// unique universal string


	Color ambientLight	// scene's ambient light color
	Quaternion rotation // transform.rotation of sun object
	Color color			// light.color of sun object
	float intensity		// light.intensity of sun object
	
	// for the "Start" and "Island" objects
	int i				// object type known type id
	Vector3 pos			// transform.localPosition
	Quaternion rot		// transform.localRotation
	Vector scale		// transform.localScale
		
	int num				// number of known children object types
		// where num == returnof GameObject.GetChildCount() whilst looking for known children
	
	// for "Level" objects
	int i				// object type for Level
	Vector3 pos			// transform.localPosition
	Quaternion rot		// transform.localRotation
	Vector scale		// transform.localScale
	int type			// Subtype for level
	int decalType		// decal subtype for level's decal
	int movable			// whether MovableBlock data follows
	
	// for "Trigger" objects
	int i				// object type for Trigger
	Vector3 pos			// transform.localPosition
	Quaternion rot		// transform.localRotation
	Vector scale		// transform.localScale
	int id				// trigger id
	int visibleParticles// whether trigger is visible

	Vector3	size		// BoxCollider size
	Vector3	center		// BoxCollider center

	// for "Jet" objects
	int i				// object type for jet
	Vector3 pos			// transform.localPosition
	Quaternion rot		// transform.localRotation
	Vector scale		// transform.localScale
	Vector3	size		// BoxCollider size Trigger
	Vector3 center		// BoxCollider center Trigger
	int triggerID		// SteamBlock triggerID
	int defAction		// SteamBlock defaultAction
	int enterAction		// SteamBlock enterAction
	int exitAction		// SteamBlock exitAction
	float strength		// SteamBlock strength
	float onTime		// SteamBlock onTime
	float offTime		// SteamBlock offTime
	float delay			// SteamBlock delay

	// for "Placeable" objects
	int i				// object type for Placeable
	Vector3 pos			// transform.localPosition
	Quaternion rot		// transform.localRotation
	Vector scale		// transform.localScale
	
	float rx			// decal x rotation
	float ry			// decal y rotation
	float rz			// decal z rotation

	float width			// decal width
	float height		// decal height

	int ID				// decal ID
 
*/

public class LevelFormat
{
	private byte[] _data;
	private int _pointer;
	
	private int _length;		// how much of the buffer is used
	private int _capacity;		// how big is this buffer
	private int _version;		// you can specify this if you want
	private bool _encoded;		// are we using an encoding?
	
	public const int VERSION	= 7;
	public const int BLOCKSIZE	= 128;
	
	public const string LEVEL		= "Level";
	public const string ISLAND		= "Island";
	public const string DECAL		= "Decal";
	public const string START		= "Start";
	public const string EMPTY		= "Empty";
	public const string TRIGGER		= "Trigger";
	public const string JET			= "Jet";
	public const string GUI			= "GUI";
	public const string PLACEABLE 	= "Placeable";

	public static byte[] PaddedBlock = new byte[BLOCKSIZE];
	public static Dictionary<string, int> mTagIDs = new Dictionary<string, int>();
	public static Dictionary<int, string> mIDTags = new Dictionary<int, string>();
	public static PrefabFactory mPrefabFactory = null;
	private static bool mInitialized = false;

	public class LevelFormatMetaData
	{
		public string id;
		public string title;
		public float goldTime;
		public float silverTime;
		
		public LevelFormatMetaData(string id, string title, float goldTime, float silverTime)
		{
			this.id = id;
			this.title = title;
			this.goldTime = goldTime;
			this.silverTime = silverTime;
		}
		
		public LevelFormatMetaData(LevelFormatMetaData other)
		{
			id = other.id;
			title = other.title;
			goldTime = other.goldTime;
			silverTime = other.silverTime;
		}
	}
	
	public static void Initialize() 
	{ 
		if (mInitialized) 
			return;
		
		GameObject go = GameObject.Find("/PrefabFactory");
		if (go == null)
		{
			Debug.LogError("Scene requires a PrefabFactory object at the root level");
			return;
		}
		mPrefabFactory = go.GetComponent<PrefabFactory>();
		if (mPrefabFactory == null)
		{
			Debug.LogError("PrefabFactory GameObject needs a PrefabFactory component");
			return;
		}

		mTagIDs["Untagged"] 	= 	0;
		mTagIDs[LEVEL] 			= 1; 
		mTagIDs[ISLAND] 		= 2; 
		mTagIDs[DECAL] 			= 3; 
		mTagIDs[START] 			= 4; 
		mTagIDs[EMPTY] 			= 5; 
		mTagIDs[TRIGGER] 		= 6;
		mTagIDs[JET]			= 7;
		mTagIDs[GUI]			= 8;
		mTagIDs[PLACEABLE]		= 9;

		mIDTags[0] 				= "Untagged";
		mIDTags[1] 				= LEVEL;
		mIDTags[2] 				= ISLAND;
		mIDTags[3] 				= DECAL;
		mIDTags[4] 				= START;
		mIDTags[5] 				= EMPTY;
		mIDTags[6] 				= TRIGGER;
		mIDTags[7]				= JET;
		mIDTags[8] 				= GUI;
		mIDTags[9]				= PLACEABLE;
		
		mInitialized = true; 
	}

	// set up for creating a new file
	public void InitWrite()
	{
		_data 		= new byte[1024];		// whatev
		_capacity	= 1024;
		_pointer	= 0;
		_length		= 0;
		_encoded 	= false;
	}	
		
	public void InitRead( byte[] b )
	{
		_data 		= b;
		_pointer 	= 0;
		_length		= b.Length;
		_capacity 	= _length;
		_encoded	= true;
		_version 	= -1;		// not determined yet, see read func
	}

	public void Encode()
	{ 
		// Offset 4 skips the raw version int; Encode writes a fresh version in front, so the
		// base64 blocks hold only the bytes after it.
		int startIndex	= 4;								// we will skip the first four bytes
		int datalength	= _length;
		bool srcPad		= false;	// doing a block encode vs. a full encode
		int numBlocks	= 0;

		// Worked example: 4 + 300 bytes gives _length 304, so numBlocks is 3, but only blocks
		// starting below 304 are kept; the loop condition drops any block starting at or past
		// _length.
		if (_length % BLOCKSIZE == 0)
			numBlocks = _length / BLOCKSIZE;
		else
		{
			numBlocks = (_length / BLOCKSIZE) + 1;
			srcPad = true;
		}
			
		Debug.Log("writing num blocks: " + numBlocks);
		List<string> blocks = new List<string>(numBlocks);
		
		for (int i=0; i<numBlocks; i++)
		{
			// A block is taken whole only when it ends within _length; the last partial block is
			// copied into PaddedBlock, so the decoded data grows by trailing zero bytes up to a
			// full block.
			if (((startIndex + (i * BLOCKSIZE)) + BLOCKSIZE) <= datalength)
			{	
				// can get a full block, store the string
				blocks.Add(Convert.ToBase64String(_data, (startIndex + (i*BLOCKSIZE)), BLOCKSIZE));
			} 
			else if ((datalength - (startIndex + (i*BLOCKSIZE))) > 0)
			{
				// have some left overs, copy them into the padded block
				// the full padded block keeps the string exactly the right length
				Array.Copy(_data, (startIndex + (i*BLOCKSIZE)), PaddedBlock, 0, (datalength - (startIndex + (i*BLOCKSIZE))));
				// PaddedBlock is a shared static array and is not cleared, so bytes past the
				// copied tail are whatever an earlier call left there.
				blocks.Add(Convert.ToBase64String(PaddedBlock, 0, BLOCKSIZE));
			}
		}

		// otherwise build encode data into _data
		InitWrite();
		WriteInt(VERSION); 		// this can help in the future to pick encoding methods (also note _data is in BASE64 CHAR or ASCII BYTE)
		// WriteIntString pads to exactly five ASCII digits; ReadIntString reads exactly five, so
		// counts and lengths above 99999 do not fit this layout.
		WriteIntString(blocks.Count);		// we always want 5 characters
		
		foreach (string s in blocks)
		{	
			byte[] tmp = Encoding.UTF8.GetBytes(s); // all b64 should be mechanically ASCII compatible so ...
			WriteIntString(tmp.Length);
			WriteBytes(tmp);
		}		
	}
	
	/// <summary>
	/// Reverses Encode: reads the header from the encoded buffer, then rebuilds _data as the
	/// version int followed by the decoded raw bytes and rewinds so readers start at the version.
	/// </summary>
	public void Decode()
	{
		int version 	= ReadInt();
        
		int numBlocks 	= ReadIntString();
		
		List<string> blocks = new List<string>(numBlocks);
		for (int i=0; i<numBlocks; i++)
		{
			int slen = ReadIntString();
			string s = Encoding.UTF8.GetString(_data, _pointer, slen);
			_pointer += slen;
			blocks.Add(s);
		}

		// The blocks list is fully read before InitWrite replaces _data, so reading and rewriting
		// never overlap on the same array.
		InitWrite();		// reset write buffer
		WriteInt(version);	// write the version we read from the encoded data
		foreach (string s in blocks)
		{
			byte[] tmp = Convert.FromBase64String(s);
			WriteBytes(tmp);
		}
		_pointer = 0;		// back to the front
	}
	
	public byte[] GetBytes()
	{
		return _data;
	}
	
	public int GetLength()
	{
		return _length;
	}
	
	/// <summary>
	/// Falls back to the first four bytes when _version is unset; InitRead sets it to -1 and
	/// nothing shown assigns it, so this always reads the leading int of the current buffer.
	/// </summary>
	public int GetVersion()
	{
		if (_version != -1)
			return _version;
		else if(_data != null)
		{
			// After Decode the leading int is the version copied from the encoded header, so
			// version checks in the load functions see the same number before and after decoding.
			return (_length >= 4)? BitConverter.ToInt32( _data, 0 ) : 0;
           
		}
		return 0;
	}
		 
    public int ReadInt()
	{
		VerifyRead(4); // yep we are hardcoding the size
		int n = BitConverter.ToInt32(_data, _pointer);
		_pointer += 4;
		return n;
	}

    public float ReadSingle()
	{
		VerifyRead(4); // yep we are hardcoding the size
		float n = BitConverter.ToSingle(_data, _pointer);
		_pointer += 4;
		return n;
	}
	
    public string ReadString()
	{
		int len = ReadInt();
		string s = Encoding.UTF8.GetString(_data, _pointer, len);
		_pointer += len;
		return s;
	}
	
    /// <summary>
    /// Fixed five-character decimal field written by WriteIntString, for example 42 stored as
    /// "00042".
    /// </summary>
    public int ReadIntString()
	{
		VerifyRead(5); // yep we are hardcoding the size
		string s = Encoding.UTF8.GetString(_data, _pointer, 5);
		_pointer += 5;
		return Convert.ToInt32(s);
	}
	
	public Color ReadColor()
	{
		return new Color(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
	}

	public Vector3 ReadVector3()
	{
		return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
	}

	/// <summary>
	/// Order on disk is w, x, y, z, matching WriteQuaternion; Unity's constructor takes x, y, z, w.
	/// </summary>
	public Quaternion ReadQuaternion()
	{
		// stored as w, x, y, z
		float w = ReadSingle();
		float x = ReadSingle();
		float y = ReadSingle();
		float z = ReadSingle();
		return new Quaternion(x, y, z, w);
	}
	
	public void WriteInt(int n)
	{
		WriteBytes(BitConverter.GetBytes(n));
	}

	public void WriteSingle(float n)
	{
		WriteBytes(BitConverter.GetBytes(n));
	}
	
	public void WriteString(string s)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(s);
		this.WriteInt(bytes.Length);	// prefix
		WriteBytes(bytes);				// string
	}
	
	public void WriteIntString(int n)
	{
		string tmp = Convert.ToString(n);
		// Assumes a non-negative value of at most five digits; a longer string never reaches
		// length five by prepending.
		while ( tmp.Length != 5)		// pad string with zeroes
			tmp = "0" + tmp;
		
		WriteBytes(Encoding.UTF8.GetBytes(tmp));
	}
	
	public void WriteColor( Color c )
	{
		WriteSingle(c.r);
		WriteSingle(c.g);
		WriteSingle(c.b);
		WriteSingle(c.a);
	}
	
	public void WriteVector3( Vector3 v )
	{
		WriteSingle(v.x);
		WriteSingle(v.y);
		WriteSingle(v.z);
	}
	
	public void WriteQuaternion( Quaternion q )
	{
		WriteSingle(q.w);
		WriteSingle(q.x);
		WriteSingle(q.y);
		WriteSingle(q.z);
	}
	
	private void WriteBytes(byte[] b)
	{
		VerifyWrite(b.Length);		
		Array.Copy(b, 0, _data, _pointer, b.Length);
		_pointer += b.Length;
		_length  += b.Length;
	}

	/// <summary>
	/// Only logs; the read still goes ahead, so the BitConverter or Encoding call that follows
	/// reports the out-of-range read.
	/// </summary>
	private void VerifyRead(int size)
	{
		if (_pointer + size > _length)
		{
			Debug.LogError("Attempting to read beyond buffer");
		}
	}
	
	/// <summary>
	/// Grows by a fixed 1024 bytes, so a single write larger than that would still overrun after
	/// one growth.
	/// </summary>
	private void VerifyWrite(int size)
	{
		if (_pointer + size >= _capacity)
		{
			GrowData(1024);
		}
	}
	
	private void GrowData(int size)
	{
		byte[] grown = new byte[_capacity + size];
		Array.Copy(_data, grown, _capacity);
		_data 		= grown;
		_capacity = _capacity + size;
	}

	/// <summary>
	/// Reads the leading int without a length check, so the array needs at least four bytes.
	/// </summary>
	public static int GetVersion(byte[] b)
	{
		return BitConverter.ToInt32( b, 0 );
	}

	/// <summary>
	/// Reads only the header fields in the same order OpenLevel does, leaving the reader positioned
	/// right after the id string.
	/// </summary>
	public static LevelFormatMetaData GetMetaData(LevelFormat fmt)
	{
		int version = fmt.GetVersion();
		if (version < 2)
		{
			Debug.LogError("Unrecognized Level file version");
			return null;
		}
		else if (version > 2)		// TWO was never released
		{
			fmt.Decode();
		}
		
		// decode file version
		version = fmt.ReadInt();
		
		float goldTime  = fmt.ReadSingle(); 
		float silverTime  = fmt.ReadSingle(); 
		string name = fmt.ReadString();
		string introfile = fmt.ReadString();
		string outrofile = fmt.ReadString();
		string id = fmt.ReadString();
		
		return new LevelFormatMetaData(id, name, goldTime, silverTime);
	}

	// Save current level
	public static void SaveLevel(LevelFormat fmt)
	{
		Initialize();
		
		GameObject goLevel = GameObject.Find("/Level");
		if (goLevel == null)
		{
			Debug.Log("Scene must have a /Level object in it");
			return;
		}
		
		LevelInfo li = (LevelInfo)goLevel.GetComponent(typeof(LevelInfo));
		if (li == null)
		{
			Debug.Log("/Level object needs a LevelInfo component");
			return;
		}

		// assign ids to triggers since they are only relevant when writing out the file
		GameObject[] triggers = GameObject.FindGameObjectsWithTag(TRIGGER);
		for (int t = 0; t < triggers.Length; ++t)
		{
			BoxTrigger trigger = triggers[t].GetComponent("BoxTrigger") as BoxTrigger;
			// Zero is reserved to mean no trigger in jet and movable data.
			trigger.id = t + 1; // triggers start at 1
		}

		// write out file version
		fmt.WriteInt(VERSION);
		
		// Level data
		if (li.id == string.Empty)
		{
			// A missing id is filled once from the current UTC file time and kept on LevelInfo, so
			// later saves reuse it.
			li.id = Convert.ToString(System.DateTime.Now.ToFileTimeUtc());
		}
		fmt.WriteSingle(li.goldTime);
		fmt.WriteSingle(li.silverTime);
		fmt.WriteString(li.levelName);
		fmt.WriteString(li.intro);
		fmt.WriteString(li.outro);	
		fmt.WriteString(li.id.Trim());

		// ambient color
		fmt.WriteColor(RenderSettings.ambientLight);
		
		// sun data
		GameObject sun = GameObject.Find("/Sun");
		// An early return here leaves a half-written buffer that is never encoded.
		if (sun == null)
		{
			Debug.Log("Scene must have a /Sun object in it");
			return;
		}

		Light sunLight = sun.GetComponent<Light>();
		if (sunLight == null)
		{
			Debug.Log("/Sun object must have a light component");
			return;
		}
		fmt.WriteQuaternion(sun.transform.rotation);
		fmt.WriteColor(sunLight.color);
		fmt.WriteSingle(sunLight.intensity);

		// write out the hard coded objects
		GameObject start = GameObject.Find("/Start");
		if (start == null)
		{
			Debug.Log("Scene must have a /Start object in it");
			return;
		}
		// Start and Island write their type id first; OpenLevel reads and ignores that int before
		// loading the transform.
		SaveObject(fmt, start, mTagIDs[START]);

		
		GameObject island = GameObject.Find("/Island");
		if (island == null)
		{
			Debug.Log("Scene must have a /Island object in it");
			return;
		}
		SaveObject(fmt, island, mTagIDs[ISLAND]);
		
		// write object count
		SaveChildren(fmt, goLevel);
		
		// encode it
		fmt.Encode();		
	}

	private static void SaveObject(LevelFormat fmt, GameObject go, int type)
	{
		// write transform
		fmt.WriteInt(type);
		fmt.WriteVector3(go.transform.localPosition);
		fmt.WriteQuaternion(go.transform.localRotation);
		fmt.WriteVector3(go.transform.localScale);
	}
	
	/// <summary>
	/// The count must equal the number of records written below, since LoadChildren reads exactly
	/// that many; both loops use the same tag test, and a Level block of no known shape, which
	/// SaveLevelObject leaves out, is not counted.
	/// </summary>
	private static void SaveChildren(LevelFormat fmt, GameObject go)
	{
		int numChildren = 0;
		
		foreach (Transform t in go.transform)
		{
			GameObject o = t.gameObject;
			if ((o.tag == LEVEL && (isExplosive(o) || GetLevelID(o) != 0)) || o.tag == TRIGGER || o.tag == EMPTY || o.tag == JET || o.tag == PLACEABLE)
				++numChildren;	// track how many known types for children
		}
		
		fmt.WriteInt(numChildren);

		// write containing Level objects
		foreach (Transform tx in go.transform)
		{
			GameObject o = tx.gameObject;
			if (o.tag == LEVEL)
				SaveLevelObject(fmt, o);
			else if (o.tag == TRIGGER)
				SaveTriggerObject(fmt, o);
			else if (o.tag == EMPTY) 
				SaveEmptyObject(fmt, o);
			else if (o.tag == JET)
				SaveJetObject(fmt, o);
			else if (o.tag == PLACEABLE)
				SavePlaceableObject(fmt, o);
		}		
	}

	// write out object using known schema
	private static void SaveLevelObject(LevelFormat fmt, GameObject go)
	{		
		bool movable = isMovable(go);
		bool explosive = isExplosive(go);
		// Explosive blocks are stored with type 5 whatever their mesh; the loader uses 5 to pick
		// the explosive prefab.
		int type = explosive ? 5 : GetLevelID(go);
		int decalType = GetDecalID(go);
		
		// A Level-tagged child with an unknown mesh writes nothing; SaveChildren leaves it out of
		// the count too.
		if (type != 0)
		{
			SaveObject(fmt, go, mTagIDs[LEVEL]);

			// write object data
			fmt.WriteInt(type);
			fmt.WriteInt(decalType);
			
			// save movable data
			fmt.WriteInt(movable ? 1 : 0);
			if (movable)
			{
				MovableBlock m = go.GetComponent<MovableBlock>();			
				SaveMoving(fmt, m);
			}
			
			// save explosive
			if (explosive)
			{
				Explosive e = go.GetComponent<Explosive>();
				fmt.WriteSingle(e.explosionForce);				
				fmt.WriteSingle(e.explosionRadius);				
			}
			
			// write children
			SaveChildren(fmt, go);
		}
	}

	private static void SaveTriggerObject(LevelFormat fmt, GameObject go)
	{
		SaveObject(fmt, go, mTagIDs[TRIGGER]);

		// save trigger id
		BoxTrigger trigger = go.GetComponent<BoxTrigger>();
		fmt.WriteInt(trigger.id);

		// visibleParticles
		fmt.WriteInt(trigger.visibleParticles? 1 : 0);

		// the box collider will have different bounds from the base scale
		// save those too, since changing it changes size of collider
		BoxCollider b = go.GetComponent<BoxCollider>();
		fmt.WriteVector3(b.size);
		fmt.WriteVector3(b.center);

	}


	private static void SaveEmptyObject(LevelFormat fmt, GameObject go)
	{
		bool movable = isMovable(go);
		SaveObject(fmt, go, mTagIDs[EMPTY]);
		
		// write movable state
		fmt.WriteInt(movable? 1 : 0);		
		if (movable)
		{
			MovableBlock m = go.GetComponent<MovableBlock>();			
			SaveMoving(fmt, m);
		}
		
		// write children
		SaveChildren(fmt, go);	
	}
	
	// save out jet steam
	private static void SaveJetObject(LevelFormat fmt, GameObject go)
	{
		SaveObject(fmt, go, mTagIDs[JET]);
		SteamBlock steamBlock 	= go.GetComponentInChildren<SteamBlock>();
		BoxCollider[] boxes		= go.GetComponentsInChildren<BoxCollider>();
		// The prefab has at least two box colliders and index 1 is the one saved; LoadJetObject
		// writes back into the same index, so collider order in the prefab must stay fixed.
		BoxCollider composite	= boxes[1];
		BoxTrigger trigger 		= steamBlock.trigger;
		
		// save box collider
		fmt.WriteVector3(composite.size);
		fmt.WriteVector3(composite.center);
		
		// save steamblock
		if (trigger != null)
			fmt.WriteInt(trigger.id);
		else
			fmt.WriteInt(0);
		
		fmt.WriteInt(steamBlock.defaultAction ? 1 : 0);
		fmt.WriteInt(steamBlock.enterAction ? 1 : 0);
		fmt.WriteInt(steamBlock.exitAction ? 1 : 0);
		fmt.WriteSingle(steamBlock.strength);
		fmt.WriteSingle(steamBlock.onTime);
		fmt.WriteSingle(steamBlock.offTime);
		fmt.WriteSingle(steamBlock.delay);
	}

	private static void SavePlaceableObject(LevelFormat fmt, GameObject go)
	{
		SaveObject(fmt, go, mTagIDs[PLACEABLE]);		
		Decal decal = go.GetComponent<Decal>();
		
		// Without a Decal the defaults written are no rotation, width and height 1 and id 0, the
		// same defaults the loader uses for older files.
		if (decal != null)
		{			
			fmt.WriteSingle(decal.rx);
			fmt.WriteSingle(decal.ry);
			fmt.WriteSingle(decal.rz);
			fmt.WriteSingle(decal.width);
			fmt.WriteSingle(decal.height);
			fmt.WriteInt(decal.id);						
		}
		else
		{
			fmt.WriteSingle(0);
			fmt.WriteSingle(0);
			fmt.WriteSingle(0);
			fmt.WriteSingle(1);
			fmt.WriteSingle(1);
			fmt.WriteInt(0);
		}
	}
	
	private static void SaveMoving(LevelFormat fmt, MovableBlock m)
	{	
		BoxTrigger trigger = m.trigger;
		if (trigger != null)
			fmt.WriteInt(trigger.id);
		else
			fmt.WriteInt(0);
			
		fmt.WriteInt(m.defaultAction ? 1 : 0);
		fmt.WriteInt(m.enterAction ? 1 : 0);
		
		fmt.WriteInt(m.exitAction ? 1 : 0);
		fmt.WriteInt(m.animLoop ? 1 : 0);
		fmt.WriteSingle(m.delay);

		fmt.WriteInt(m.keyframes.Length);
		// The first keyframe is forced to zero offset and zero rotation before writing, changing
		// the live component as well as the file.
		if (m.keyframes.Length > 0)
		{
			m.keyframes[0].pos = Vector3.zero;
			m.keyframes[0].rot = 0;
		}
		for (int i=0; i<m.keyframes.Length; i++)
		{
			BlockKeyframe key = m.keyframes[i];
			fmt.WriteVector3(key.pos);
			fmt.WriteSingle(key.rot);
			fmt.WriteSingle(key.animTime);
			fmt.WriteInt((int)key.translationEasing.easing);
			fmt.WriteSingle(key.translationEasing.easingParamA);
			fmt.WriteSingle(key.translationEasing.easingParamB);
			fmt.WriteInt((int)key.rotationEasing.easing);
			fmt.WriteSingle(key.rotationEasing.easingParamA);
			fmt.WriteSingle(key.rotationEasing.easingParamB);
		}
	}
	
	// Opening levels - this one reads from a resource
	public static void OpenLevelResource(string path)
	{
		// Strips a six-character extension such as ".bytes"; shorter paths throw.
		path = path.Substring(0, path.Length - 6); // Resources are looked up without the extension
		TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));		
		if (asset != null)
		{
			LevelFormat f = new LevelFormat();
			f.InitRead(asset.bytes);
			OpenLevel(f);
		}
	}
		
	public static void OpenLevel(LevelFormat fmt)
	{
		Initialize();
		
		GameObject goLevel = GameObject.Find("/Level");
		if (goLevel == null)
		{
			Debug.Log("Scene requires a /Level object in it.");
			return;
		}
		
		LevelInfo levelinfo = (LevelInfo)goLevel.GetComponent(typeof(LevelInfo));
		if (levelinfo == null)
		{
			Debug.Log("/Level object needs a LevelInfo component");
			return;
		}
		
		GameObject goStart = GameObject.Find("/Start");
		if (goStart == null)
		{
			Debug.Log("Scene requires a /Start object in it");
			return;
		}
		
		GameObject goIsland = GameObject.Find("/Island");
		if (goIsland == null)
		{
			Debug.Log("Scene requires a /Island object in it");
			return;
		}
		
		GameObject goSun = GameObject.Find("/Sun");
		if (goSun == null)
		{
			Debug.Log("Scene requires a /Sun object in it");
			return;
		}
		
		// Version checks must run before Decode because they read the leading int of the
		// still-encoded buffer.
		int version = fmt.GetVersion();
		if (version < 2)
		{
			Debug.Log("Unrecognized Level file version " + version);
			return;
		}
        if (version > 2)
            fmt.Decode();   
  
		// decode file version
		version = fmt.ReadInt();
		
		levelinfo.goldTime = fmt.ReadSingle();
		levelinfo.silverTime = fmt.ReadSingle();
		levelinfo.levelName = fmt.ReadString();
		levelinfo.intro = fmt.ReadString();
		levelinfo.outro = fmt.ReadString();
		levelinfo.id = fmt.ReadString();
		
		RenderSettings.ambientLight = fmt.ReadColor();

		// sun
		goSun.transform.rotation = fmt.ReadQuaternion();
		goSun.light.color = fmt.ReadColor();
		goSun.light.intensity = fmt.ReadSingle();
		
		// read in Start
		fmt.ReadInt();            // unused first number
		LoadObject(fmt, goStart);
		
		// read in Island
		fmt.ReadInt();            // unused first number
		LoadObject(fmt, goIsland);
		
		// finally the whole thing
		LoadChildren(fmt, goLevel);

		// relink triggers now (some levels may have triggers after levels that use it)
		GameObject[] triggers = GameObject.FindGameObjectsWithTag(TRIGGER);
		Triggerable[] triggerable = UnityEngine.Object.FindObjectsOfType(typeof(Triggerable)) as Triggerable[];
		for (int i = 0; i < triggerable.Length; ++i)
		{
			if (triggerable[i].triggerID != 0)
			{	
				for (int j = 0; j < triggers.Length; ++j)
				{
					BoxTrigger t = triggers[j].GetComponent<BoxTrigger>();
					if (t.id == triggerable[i].triggerID)
					{
						triggerable[i].trigger = t;
						break;
					}
				}
			}
		}
	}
	
	private static void LoadObject(LevelFormat fmt, GameObject go) 
	{	
		go.transform.localPosition 		= fmt.ReadVector3();
		go.transform.localRotation 		= fmt.ReadQuaternion();
		go.transform.localScale			= fmt.ReadVector3();		
	}
	
	private static void LoadChildren(LevelFormat fmt, GameObject parent)
	{
		int num = fmt.ReadInt();

		for (int i=0; i<num; i++)
		{
			int type = fmt.ReadInt();
			// An unknown type id throws KeyNotFoundException; a known tag with no load branch
			// reads nothing further, which would misalign the rest of the stream.
			string tag = mIDTags[type];
			
			if (tag == LEVEL) 
				LoadLevelObject(fmt, parent);
			else if (tag == TRIGGER)
				LoadTriggerObject(fmt, parent);
			else if (tag == EMPTY)
				LoadEmptyObject(fmt, parent);
			else if (tag == JET)
				LoadJetObject(fmt, parent);
			else if (tag == PLACEABLE)
				LoadPlaceableObject(fmt, parent);
		}
	}	
	
	private static void LoadLevelObject(LevelFormat fmt, GameObject parent)
	{	
		Quaternion lq = Quaternion.identity;
		Vector3 lv = Vector3.zero;
		Vector3 ls = Vector3.zero;
		
		// read transform
		lv = fmt.ReadVector3();
		lq = fmt.ReadQuaternion();
		ls = fmt.ReadVector3();
		
		// read object data
		var type = fmt.ReadInt();
		var decalType = fmt.ReadInt();
		var explosive = type == 5;
		GameObject go = null;
		
		if (explosive)
		{
			go = mPrefabFactory.CreatePrefab(mPrefabFactory.explosive);
		}
		else
		{
			go = GetLevelObject(type);
		}
		
		// When no prefab matches the type, nothing after the two ints is read, so the movable,
		// explosive and child data of that record is left in the stream.
		if (go != null)
		{
			// set transform
			go.transform.parent 			= parent.transform;
			go.transform.localPosition 		= lv;
			go.transform.localRotation 		= lq;
			go.transform.localScale			= ls;			
			
			if (decalType != 0)
			{
				GameObject c = GetDecalObject(decalType);
				mPrefabFactory.SetDecal(go, c);
			}
			
			// read movable
			var movable = fmt.ReadInt() == 1;
			if (movable)
			{
				go.isStatic = false;

				go.AddComponent("MovableBlock");
				MovableBlock m = go.GetComponent<MovableBlock>();
				
				// Start parameters are set from the loaded local position and z rotation before
				// keyframes load, since keyframe 0 is stored as a zero offset from them.
				m.SetStartParams(lv, lq.eulerAngles.z);
				LoadMoving(fmt, m);
			
				// make sure it has these
				go.AddComponent("Rigidbody");
				Rigidbody r 		    = go.rigidbody;
				r.isKinematic		    = true;
				r.useGravity		    = false;
				// Movable blocks are kinematic and kept in the 2D plane: only z rotation and x, y
				// movement are allowed.
				r.constraints		    = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
			}
				
			// explosive
			if (explosive)
			{
				Explosive e = go.GetComponent<Explosive>();
				e.explosionForce = fmt.ReadSingle();
				e.explosionRadius = fmt.ReadSingle();
			}
			
			// just in case
			LoadChildren(fmt, go);
		

			// make sure they're flagged
			if (movable)
			{
				foreach (Transform t in go.transform)
				{
					t.gameObject.isStatic = false;
					
					// make sure it has these
					if (t.gameObject.rigidbody == null)
						t.gameObject.AddComponent("Rigidbody");
					
					Rigidbody r 		    = t.gameObject.rigidbody;
				
	  		    	r.isKinematic		    = true;
		 		    r.useGravity		    = false;
				    r.constraints		    = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;

				}
			}
		}
	}
	
	private static void LoadTriggerObject(LevelFormat fmt, GameObject parent)
	{
		GameObject go = mPrefabFactory.CreatePrefab(mPrefabFactory.trigger);

		// set transform no matter what the parent
		go.transform.parent = parent.transform;	
		LoadObject(fmt, go);
	
		// load trigger id
		BoxTrigger trigger = go.GetComponent<BoxTrigger>();
		trigger.id = fmt.ReadInt();

		// The visibility flag exists only from version 4; older files leave the prefab default.
		if (fmt.GetVersion() >= 4)
			trigger.visibleParticles = fmt.ReadInt() == 1;

		BoxCollider collider = go.GetComponent<BoxCollider>();
		collider.size = fmt.ReadVector3();
		collider.center = fmt.ReadVector3();
	}
	
	private static void LoadEmptyObject(LevelFormat fmt, GameObject parent)
	{
		GameObject go = new GameObject(EMPTY);

		// set transform no matter what the parent
		go.transform.parent = parent.transform;	
		LoadObject(fmt, go);
		
		// load movable state
		
		var movable = fmt.ReadInt() == 1;
		if (movable)
		{
			go.AddComponent("MovableBlock");
			
			MovableBlock m = go.GetComponent<MovableBlock>();
			LoadMoving(fmt, m);
			
			// make sure it has these
			go.AddComponent("Rigidbody");
			Rigidbody r 		= go.rigidbody;
			r.useGravity		= false;
			r.isKinematic		= true;
		}
		
		// just in case
		LoadChildren(fmt, go);
	}
	
	private static void LoadJetObject(LevelFormat fmt, GameObject parent)
	{	
		GameObject steam = mPrefabFactory.CreatePrefab(mPrefabFactory.jet);
		
		steam.transform.parent	= parent.transform;		
		LoadObject(fmt, steam);
		
		// load box collider
		SteamBlock steamBlock 	= steam.GetComponentInChildren<SteamBlock>();
		BoxCollider[] boxes		= steam.GetComponentsInChildren<BoxCollider>();
		
		boxes[1].size = fmt.ReadVector3();
		boxes[1].center = fmt.ReadVector3();
		
		steamBlock.triggerID = fmt.ReadInt();
		steamBlock.defaultAction = fmt.ReadInt() == 1;
		steamBlock.enterAction = fmt.ReadInt() == 1;
		steamBlock.exitAction = fmt.ReadInt() == 1;
		steamBlock.strength = fmt.ReadSingle();
		steamBlock.onTime = fmt.ReadSingle();
		steamBlock.offTime = fmt.ReadSingle();
		// The delay field was added in version 6; older files keep the prefab default.
		if (fmt.GetVersion() >= 6)
		{
			steamBlock.delay = fmt.ReadSingle();
		}
	}

	private static void LoadPlaceableObject(LevelFormat fmt, GameObject parent)
	{		
		Quaternion lq = Quaternion.identity;
		Vector3 lv = Vector3.zero;
		Vector3 ls = Vector3.zero;
		
		// read transform
		lv = fmt.ReadVector3();
		lq = fmt.ReadQuaternion();
		ls = fmt.ReadVector3();

		// read rotations
		float rx = 0;
		float ry = 0;
		float rz = 0;
		float w = 1;
		float h = 1;
		// Decal rotation fields start at version 5 and width and height at version 7; missing
		// fields fall back to zero rotation and size 1.
		if (fmt.GetVersion() >= 5)
		{
			rx = fmt.ReadSingle();
			ry = fmt.ReadSingle();
			rz = fmt.ReadSingle();
			if (fmt.GetVersion() >= 7)
			{
				w = fmt.ReadSingle();
				h = fmt.ReadSingle();
			}
		}
		
		// read the asset type
		var decalType = fmt.ReadInt();
		// An unknown decal id returns null, and the next line then throws.
		GameObject decal = GetDecalObject(decalType);
		
		decal.transform.parent 			= parent.transform;
		decal.transform.localPosition 	= lv;
		decal.transform.localRotation 	= lq;
		decal.transform.localScale		= ls;			
		
		Decal d = decal.GetComponent<Decal>();
		if (d != null)
		{
			d.id = decalType;
			d.rx = rx;
			d.ry = ry;
			d.rz = rz;
			if (fmt.GetVersion() >= 7)
			{
				d.width = w;
				d.height = h;
			}
		}
	}

	private static void LoadMoving(LevelFormat fmt, MovableBlock m)
	{
		m.triggerID = fmt.ReadInt();
		m.defaultAction = fmt.ReadInt() == 1;
		m.enterAction = fmt.ReadInt() == 1;
		m.exitAction = fmt.ReadInt() == 1;
		m.animLoop = fmt.ReadInt() == 1;
		
		// Must match the version gate on the jet delay; version 6 added the delay to both records.
		if (fmt.GetVersion() >= 6)
		{
			m.delay = fmt.ReadSingle();
		}
		
		// read keyframes
		int count = fmt.ReadInt();
		m.keyframes = new BlockKeyframe[count];
		for (int i=0; i<count; i++)
		{
			BlockKeyframe k = new BlockKeyframe();
			m.keyframes[i] = k;
			
			k.pos = fmt.ReadVector3();
			k.rot = fmt.ReadSingle();
			k.animTime = fmt.ReadSingle();
			k.translationEasing = new BlockKeyframeEasing();
			k.translationEasing.easing = (MovableBlock.EasingFunction)fmt.ReadInt();
			k.translationEasing.easingParamA = fmt.ReadSingle();
			k.translationEasing.easingParamB = fmt.ReadSingle();
			k.rotationEasing = new BlockKeyframeEasing();
			k.rotationEasing.easing = (MovableBlock.EasingFunction)fmt.ReadInt();
			k.rotationEasing.easingParamA = fmt.ReadSingle();
			k.rotationEasing.easingParamB = fmt.ReadSingle();			
		}
	}
	
	public static int GetDecalID(GameObject go)
	{
		// find the child with the right tag
		foreach (Transform tx in go.transform)
		{
			GameObject o = tx.gameObject;
			if (o.tag == DECAL)
		    {
				Decal d = o.GetComponent<Decal>();
				if (d != null)
					return d.id;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Id 9 has no decal and returns null, as does any id outside 1 to 15.
	/// </summary>
	public static GameObject GetDecalObject(int id)
	{
		GameObject go = null;
		
		if (id == 1)
			go = mPrefabFactory.decalMonkey;
		else if (id == 2)
			go = mPrefabFactory.decalArrow;
		else if (id == 3)
			go = mPrefabFactory.decalEyeGear;
		else if (id == 4)
			go = mPrefabFactory.decalCubes;
		else if (id == 5)
			go = mPrefabFactory.decalSnake;
		else if (id == 6)
			go = mPrefabFactory.decalBoneHead;
		else if (id == 7)
			go = mPrefabFactory.decalSun;
		else if (id == 8)
			go = mPrefabFactory.decalShapes;
		else if (id == 10)
			go = mPrefabFactory.decalBlueFlowersTall;
		else if (id == 11)
			go = mPrefabFactory.decalCenterVineFlowers;
		else if (id == 12)
			go = mPrefabFactory.decalCenterVine;
		else if (id == 13)
			go = mPrefabFactory.decalPinkFlowersTall;
		else if (id == 14)
			go = mPrefabFactory.decalVenusFlytrap;
        else if (id == 15)
            go = mPrefabFactory.decalSmallVine;
		
		if (go != null)
		{
			GameObject r = mPrefabFactory.CreatePrefab(go);
			r.isStatic = false;			// make sure its good
			return r;
		}
		
		return null;
	}

	/// <summary>
	/// Ids here must match GetLevelObject; 5 is left out because it marks explosive blocks.
	/// </summary>
	public static int GetLevelID(GameObject go)
	{
		MeshFilter mesh = (MeshFilter)go.GetComponent(typeof(MeshFilter));
		if (mesh != null)
		{
			if (mesh.transform.name == "Block")
				return 1;
			else if (mesh.transform.name == "Wedge")
				return 2;
			else if (mesh.transform.name == "HalfWedge")
				return 3;
			else if (mesh.transform.name == "QuarterWedge")
				return 4;
			else if (mesh.transform.name == "Block_Small")
				return 6;
		}
		return 0;
	}
		
	public static GameObject GetLevelObject(int id)
	{
		GameObject go = null;
		
		if (id == 1)
			go = mPrefabFactory.block;
		else if (id == 2)
			go = mPrefabFactory.wedge;
		else if (id == 3)
			go = mPrefabFactory.halfWedge;
		else if (id == 4)
			go = mPrefabFactory.quarterWedge;
		else if (id == 6)
			go = mPrefabFactory.blockSmall;
		
		if (go != null)
		{
			return mPrefabFactory.CreatePrefab(go);
		}
		
		return null;
	}
	
	public static bool isMovable(GameObject go)
	{
		return go.GetComponent<MovableBlock>() != null;
	}
	
	public static bool isExplosive(GameObject go)
	{
		return go.GetComponent<Explosive>() != null;
	}
	
	public static bool isPlaceable(GameObject go)
	{
		return (go.tag == PLACEABLE);
	}

	public static void createDecalBatch()
	{
		GameObject batch = new GameObject("DecalBatch");
		batch.AddComponent("MeshFilter");
		batch.AddComponent("MeshRenderer");
		
		MeshFilter filter = batch.GetComponent<MeshFilter>();
		MeshRenderer renderer = batch.GetComponent<MeshRenderer>();
		Mesh mesh = new Mesh();
		
		GameObject go = GameObject.Find("/Level");
		if (go == null)
		{
			Debug.Log("Scene must have a /Level object in it");
			return;
		}
		
		List<GameObject> decals = new List<GameObject>();
		gatherDecals(go, decals);
		
		// Sorted far to near by world z, so overlapping quads in the combined mesh keep
		// back-to-front draw order.
		decals.Sort(CompareGameObjectsByZ);
		
		int i = 0;
		CombineInstance[] combine = new CombineInstance[decals.Count];
        foreach (GameObject d in decals)
        {
            MeshFilter f = d.GetComponent<MeshFilter>();
            combine[i].mesh = f.sharedMesh != null ? f.sharedMesh : f.mesh;
            combine[i].transform = d.transform.localToWorldMatrix;
            ++i;
            // Source objects are deactivated after their mesh is copied so nothing draws twice.
            d.SetActiveRecursively(false);
        }
		
		mesh.CombineMeshes(combine);
		mesh.RecalculateBounds();
		renderer.material = mPrefabFactory.decalMaterial;
		filter.mesh = mesh;
		batch.transform.parent = go.transform;
	}
	
	public static void createLevelBatch()
	{
		GameObject batch = new GameObject("LevelBatch");
		batch.AddComponent("MeshFilter");
		batch.AddComponent("MeshRenderer");
		batch.tag = LEVEL;
		
		MeshFilter filter = batch.GetComponent<MeshFilter>();
		MeshRenderer renderer = batch.GetComponent<MeshRenderer>();
		Mesh mesh = new Mesh();
		
		GameObject go = GameObject.Find("/Level");
		if (go == null)
		{
			Debug.Log("Scene must have a /Level object in it");
			return;
		}
		
		List<GameObject> blocks = new List<GameObject>();
		gatherBlocks(go, blocks);
		
		blocks.Sort(CompareGameObjectsByZ);
		
		int i = 0;
		CombineInstance[] combine = new CombineInstance[blocks.Count];
        foreach (GameObject d in blocks)
        {
            MeshFilter f = d.GetComponent<MeshFilter>();
            combine[i].mesh = f.sharedMesh != null ? f.sharedMesh : f.mesh;
            combine[i].transform = d.transform.localToWorldMatrix;
            ++i;
            d.SetActiveRecursively(false);
        }
		
		mesh.CombineMeshes(combine);
		mesh.RecalculateBounds();
		renderer.material = mPrefabFactory.blockMaterial;
		filter.mesh = mesh;
		// The collider is added after filter.mesh is set so it is built from the combined mesh.
		batch.AddComponent("MeshCollider");
		batch.transform.parent = go.transform;
	}

	private static int CompareGameObjectsByZ(GameObject x, GameObject y)
	{
		if ( x.transform.position.z > y.transform.position.z )
			return -1;
		else if ( x.transform.position.z < y.transform.position.z )
			return 1;
		
		return 0;
	}

	private static void gatherDecals(GameObject go, List<GameObject> decals)
	{
		foreach (Transform tx in go.transform)
		{
			GameObject o = tx.gameObject;
			// Anything under a movable block stays separate because a baked mesh could not move
			// with it; the recursion still goes into every child.
			if (!isMovableChild(o))
			{
				if (o.tag == PLACEABLE || o.tag == DECAL)
				{
					decals.Add(o);					
				}
			}
			gatherDecals(o, decals);
		}	
	}
	
	private static void gatherBlocks(GameObject go, List<GameObject> blocks)
	{
		foreach (Transform tx in go.transform)
		{
			GameObject o = tx.gameObject;
			if (!isMovableChild(o))
			{
				if (o.tag == LevelFormat.LEVEL && !isExplosive(o))
				{
					blocks.Add(o);					
				}
			}
			gatherBlocks(o, blocks);
		}	
	}
	
	/// <summary>
	/// True when the object or any ancestor carries a MovableBlock.
	/// </summary>
	private static bool isMovableChild(GameObject go)
	{
		if (isMovable(go)) return true;
		
		if (go.transform == null) return false;
		if (go.transform.parent == null) return false;
		
		return isMovableChild(go.transform.parent.gameObject);
	}

}
