using System.Collections;

namespace SysaVo.WinForms.Internal.Vector
{
	// the resources of a template, by key; the parser turns the key text into the key object
	public class ResourceDictionary
	{
		public delegate object ResourceKeyParser(string key);

		private readonly Hashtable values = new Hashtable();
		private readonly ResourceKeyParser parser;

		public ResourceDictionary(ResourceKeyParser parser)
		{
			this.parser = parser;
		}

		public object ParseKey(string key)
		{
			return this.parser == null ? key : this.parser(key);
		}

		public void Add(string key, object value)
		{
			this.values[ParseKey(key)] = value;
		}

		public object this[object key]
		{
			get { return this.values[key]; }
		}

		public ICollection Keys
		{
			get { return this.values.Keys; }
		}
	}
}
