// Stand-in for Photon Bolt: a server in this process, without sockets. BoltNetwork.Connect, Event.RaisedBy and
// BoltConnection.received are the host's part: it plays the clients through them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Bolt;
using UdpKit;
using UnityEngine;

namespace UdpKit
{
	public class UdpPacket
	{
		MemoryStream stream = new MemoryStream();

		public long Position
		{
			get { return stream.Position; }
			set { stream.Position = value; }
		}

		public void WriteInt(int value)
		{
			new BinaryWriter(stream).Write(value);
		}

		public int ReadInt()
		{
			return new BinaryReader(stream).ReadInt32();
		}

		public void WriteString(string value)
		{
			new BinaryWriter(stream).Write(value);
		}

		public string ReadString()
		{
			return new BinaryReader(stream).ReadString();
		}
	}
}

namespace Bolt
{
	public interface IProtocolToken
	{
		void Write(UdpPacket packet);
		void Read(UdpPacket packet);
	}

	public enum GlobalTargets
	{
		Everyone,
		Others,
		Server,
		OnlyServer
	}

	/// <summary>
	/// A prefab: its name and the components its game object carries beside the BoltEntity.
	/// </summary>
	public class PrefabId
	{
		internal string name;
		internal Type[] components;

		public PrefabId(string name, params Type[] components)
		{
			this.name = name;
			this.components = components;
		}
	}

	public class NetworkTransform
	{
		public Transform Transform;
	}

	public class GlobalEventListenerBase : MonoBehaviour
	{
		public virtual void BoltStartBegin()
		{
		}

		public virtual void Connected(BoltConnection connection)
		{
		}

		public virtual void Disconnected(BoltConnection connection)
		{
		}

		internal static void Raise(Action<GlobalEventListenerBase> callback)
		{
			foreach (GlobalEventListenerBase listener in Host.Live<GlobalEventListenerBase>())
			{
				if (listener)
					Host.Safe(() => callback(listener));
			}
		}
	}

	public class BoltConnection
	{
		public IProtocolToken ConnectToken;
		public bool isConnected = true;
		public List<Event> received = new List<Event>();

		public void Disconnect()
		{
			if (!isConnected)
				return;
			isConnected = false;
			BoltNetwork.connections.Remove(this);
			GlobalEventListenerBase.Raise(listener => listener.Disconnected(this));
		}
	}

	public abstract class Event
	{
		public BoltConnection RaisedBy;
		protected GlobalTargets targets;
		protected BoltConnection connection;

		public void Send()
		{
			if (connection != null)
				connection.received.Add(this);
			else
				GlobalEventListenerBase.Raise(listener => listener.GetType().GetMethod("OnEvent", new[] { GetType() })?.Invoke(listener, new object[] { this }));
		}
	}

	public class EntityBehaviour<TState> : MonoBehaviour
	{
		public BoltEntity entity
		{
			get { return GetComponent<BoltEntity>(); }
		}

		public TState state
		{
			get { return entity.GetState<TState>(); }
		}
	}

	/// <summary>
	/// The properties of a state interface, kept by name.
	/// </summary>
	public class PropertyStore : DispatchProxy
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		BoltEntity entity;

		internal static object Create(Type stateType, BoltEntity entity)
		{
			object state = Create(stateType, typeof(PropertyStore));
			((PropertyStore)state).entity = entity;
			return state;
		}

		protected override object Invoke(MethodInfo method, object[] args)
		{
			string property = method.Name.Substring(4);
			Type type = method.ReturnType;
			if (method.Name.StartsWith("set_"))
				values[property] = args[0];
			else if (!values.ContainsKey(property))
				values[property] = type == typeof(NetworkTransform) ? new NetworkTransform { Transform = entity.transform } : type.IsValueType ? Activator.CreateInstance(type) : null;
			return values[property];
		}
	}
}

public static class BoltNetwork
{
	public static bool isServer;
	public static bool isClient;
	public static List<BoltConnection> connections = new List<BoltConnection>();
	internal static Type tokenClass;

	public static void RegisterTokenClass<T>() where T : IProtocolToken, new()
	{
		tokenClass = typeof(T);
	}

	public static BoltEntity Instantiate(PrefabId prefab)
	{
		return Instantiate(prefab, new Vector3(), Quaternion.identity);
	}

	public static BoltEntity Instantiate(PrefabId prefab, Vector3 position, Quaternion rotation)
	{
		GameObject gameObject = new GameObject(prefab.name);
		gameObject.transform.position = position;
		gameObject.transform.rotation = rotation;
		BoltEntity entity = gameObject.AddComponent<BoltEntity>();
		Array.ForEach(prefab.components, type => gameObject.AddComponent(type));
		return entity;
	}

	public static void Destroy(GameObject gameObject)
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// A client connects: its token goes through a packet into the registered token class, then Connected is raised.
	/// </summary>
	public static BoltConnection Connect(IProtocolToken token)
	{
		BoltConnection connection = new BoltConnection();
		if (tokenClass != null)
		{
			UdpPacket packet = new UdpPacket();
			token.Write(packet);
			packet.Position = 0;
			connection.ConnectToken = (IProtocolToken)Activator.CreateInstance(tokenClass);
			connection.ConnectToken.Read(packet);
		}
		connections.Add(connection);
		GlobalEventListenerBase.Raise(listener => listener.Connected(connection));
		return connection;
	}
}

public static class BoltLauncher
{
	public static void StartServer()
	{
		BoltNetwork.isServer = true;
		GlobalEventListenerBase.Raise(listener => listener.BoltStartBegin());
	}

	public static void StartClient()
	{
		BoltNetwork.isClient = true;
	}

	public static void Shutdown()
	{
		Array.ForEach(BoltNetwork.connections.ToArray(), connection => connection.Disconnect());
		BoltNetwork.isServer = false;
		BoltNetwork.isClient = false;
		BoltNetwork.tokenClass = null;
	}
}

public class BoltEntity : MonoBehaviour
{
	public HashSet<BoltConnection> scope = new HashSet<BoltConnection>();
	public BoltConnection controller;
	object state;

	public bool isOwner
	{
		get { return BoltNetwork.isServer; }
	}

	public T GetState<T>()
	{
		if (state == null)
			state = PropertyStore.Create(typeof(T), this);
		return (T)state;
	}

	public void SetScope(BoltConnection connection, bool inScope)
	{
		if (inScope)
			scope.Add(connection);
		else
			scope.Remove(connection);
	}

	public void AssignControl(BoltConnection connection)
	{
		controller = connection;
	}
}

public static class BoltConsole
{
	public static void Write(string line, Color color = default(Color))
	{
		Console.WriteLine(line);
	}
}
