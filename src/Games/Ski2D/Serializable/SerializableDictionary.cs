/*
 * Keeps dictionary entries as a list of serializable key/value pair objects, since Unity's
 * serializer does not store Dictionary fields. For each key/value type pair there is a concrete
 * subclass with serialized fields. The abstract base looks entries up by scanning that list with
 * the keys' IEquatable.Equals. Each subclass's Add rejects duplicate keys.
 */
using System;
using System.Collections.Generic;
using H.Games.Ski2D.Gameplay.Characters.Player.View;
using H.Games.Ski2D.Gameplay.Sounds;
using UnityEngine;

namespace H.Games.Ski2D.Serializable
{
	/// <summary>
	/// The constructor writes through the abstract Key and Value setters, which subclasses back
	/// with their own serialized fields.
	/// </summary>
	public abstract class SerializedKeyValuePair<TKey, TValue> where TKey : IEquatable<TKey>
	{
		public abstract TKey Key
		{
			get; set;
		}

		public abstract TValue Value
		{
			get; set;
		}

		public SerializedKeyValuePair(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		public KeyValuePair<TKey, TValue> AsKeyValuePair()
		{
			return new KeyValuePair<TKey, TValue>(Key, Value);
		}
	}

	/// <summary>
	/// Dictionary view over a serialized list of pairs: lookups scan the list by key equality.
	/// </summary>
	public abstract class SerializedDictionary<TKeyValuePair, TKey, TValue>
		where TKeyValuePair : SerializedKeyValuePair<TKey, TValue>
		where TKey : IEquatable<TKey>
	{
		/// <summary>
		/// Each subclass returns its serialized list here, and ContainsKey, the indexer and Add all
		/// work directly on it.
		/// </summary>
		protected abstract List<TKeyValuePair> KeyValuePairs { get; }

		public abstract void Add(TKey key, TValue value);

		/// <summary>
		/// Linear scan that calls Equals on each stored key with the given key.
		/// </summary>
		public bool ContainsKey(TKey key)
		{
			return KeyValuePairs.Exists(pair => pair.Key.Equals(key));
		}

		/// <summary>
		/// Reading a missing key throws KeyNotFoundException; writing replaces the value or adds
		/// the pair.
		/// </summary>
		public TValue this[TKey key]
		{
			get
			{
				// Find returns null when no pair matches, since the pair type is a class, and that
				// null is what triggers the exception.
				var pair = KeyValuePairs.Find(p => p.Key.Equals(key));
				if (pair == null)
				{
					throw new KeyNotFoundException("The given key was not present in the dictionary");
				}

				return pair.Value;
			}
			set
			{
				var pair = KeyValuePairs.Find(p => p.Key.Equals(key));
				if (pair == null)
				{
					Add(key, value);
				}
				else
				{
					pair.Value = value;
				}
			}
		}
	}

	[Serializable]
	public class SerializablePlayerParts : SerializedDictionary<SerializableKeyValuePlayerPart, PlayerPartKey, GameObject>
	{
		[SerializeField]
		private List<SerializableKeyValuePlayerPart> m_keyValuePairs = new List<SerializableKeyValuePlayerPart>();

		protected override List<SerializableKeyValuePlayerPart> KeyValuePairs
		{
			get { return m_keyValuePairs; }
		}

		/// <summary>
		/// Throws ArgumentException on a duplicate key, as Dictionary.Add does; the indexer setter
		/// only calls Add after finding no match.
		/// </summary>
		public override void Add(PlayerPartKey key, GameObject value)
		{
			if (ContainsKey(key))
			{
				throw new ArgumentException("The dictionary already contains an entry with the specified key");
			}

			KeyValuePairs.Add(new SerializableKeyValuePlayerPart(key, value));
		}
	}

	[Serializable]
	public class SerializableKeyValuePlayerPart : SerializedKeyValuePair<PlayerPartKey, GameObject>
	{
		[SerializeField]
		private PlayerPartKey m_key;
		[SerializeField]
		private GameObject m_value;

		public SerializableKeyValuePlayerPart(PlayerPartKey key, GameObject value) : base(key, value)
		{
		}

		public override PlayerPartKey Key
		{
			get { return m_key; }
			set { m_key = value; }
		}

		public override GameObject Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}

	[Serializable]
	public class PlayerPartKey : IEquatable<PlayerPartKey>
	{
		public PlayerPartType type;

		public PlayerPartKey(PlayerPartType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Two keys are equal when their PlayerPartType values match; no other field is compared.
		/// </summary>
		public bool Equals(PlayerPartKey other)
		{
			return type == other.type;
		}
	}

	/// <summary>
	/// Same list-backed pattern as SerializablePlayerParts, keyed by sound type.
	/// </summary>
	[Serializable]
	public class SerializableSounds : SerializedDictionary<SerializableKeyValueSounds, SoundsKey, SoundsInfo>
	{
		[SerializeField]
		private List<SerializableKeyValueSounds> m_keyValuePairs = new List<SerializableKeyValueSounds>();

		protected override List<SerializableKeyValueSounds> KeyValuePairs
		{
			get { return m_keyValuePairs; }
		}

		public override void Add(SoundsKey key, SoundsInfo value)
		{
			if (ContainsKey(key))
			{
				throw new ArgumentException("The dictionary already contains an entry with the specified key");
			}

			KeyValuePairs.Add(new SerializableKeyValueSounds(key, value));
		}
	}

	[Serializable]
	public class SerializableKeyValueSounds : SerializedKeyValuePair<SoundsKey, SoundsInfo>
	{
		[SerializeField]
		private SoundsKey m_key;
		[SerializeField]
		private SoundsInfo m_value;

		public SerializableKeyValueSounds(SoundsKey key, SoundsInfo value) : base(key, value)
		{
		}

		public override SoundsKey Key
		{
			get { return m_key; }
			set { m_key = value; }
		}

		public override SoundsInfo Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
	}

	[Serializable]
	public class SoundsKey : IEquatable<SoundsKey>
	{
		public SoundType type;

		public SoundsKey(SoundType type)
		{
			this.type = type;
		}

		/// <summary>
		/// Two keys are equal when their SoundType values match.
		/// </summary>
		public bool Equals(SoundsKey other)
		{
			return type == other.type;
		}
	}
}
