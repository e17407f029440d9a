// Working replacement for StrangeIoC's injection binder (StrangeIoC is not served by any registry here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace strange.extensions.injector.api
{
	public interface IInjector
	{
		object Inject(object target);
	}

	public interface IInjectionBinding
	{
		IInjectionBinding To<T>();
		IInjectionBinding To(Type type);
		IInjectionBinding To(object value);
		IInjectionBinding ToValue(object value);
		IInjectionBinding ToSingleton();
		IInjectionBinding ToName(object name);
		IInjectionBinding CrossContext();
	}

	public interface IInjectionBinder
	{
		IInjector injector { get; }
		IInjectionBinding Bind<T>();
		IInjectionBinding Bind(Type type);
		void Unbind<T>();
		void Unbind(Type type);
		void Unbind(Type type, object name);
		T GetInstance<T>();
		T GetInstance<T>(object name);
		object GetInstance(Type type);
		object GetInstance(Type type, object name);
		IInjectionBinding GetBinding<T>();
		IInjectionBinding GetBinding(Type type, object name);
	}

	public class InjectionException : Exception
	{
		public InjectionException(string message) : base(message) { }
	}
}

namespace strange.extensions.injector.impl
{
	using strange.extensions.injector.api;

	public class InjectionBinding : IInjectionBinding
	{
		readonly InjectionBinder _binder;
		public readonly Type key;
		public object name;
		public Type concrete;
		public object value;
		public bool hasValue, singleton, crossContext, injected;

		// the binder that made the binding injects what it gives, also when another context asks for it
		internal InjectionBinder owner { get { return _binder; } }

		public InjectionBinding(InjectionBinder binder, Type key)
		{
			_binder = binder;
			this.key = key;
			concrete = key;
		}

		public IInjectionBinding To<T>() { return To(typeof(T)); }

		public IInjectionBinding To(Type type)
		{
			concrete = type;
			return this;
		}

		public IInjectionBinding To(object value)
		{
			var type = value as Type;
			return type != null ? To(type) : ToValue(value);
		}

		public IInjectionBinding ToValue(object v)
		{
			value = v;
			hasValue = true;
			injected = false;
			return this;
		}

		public IInjectionBinding ToSingleton()
		{
			singleton = true;
			return this;
		}

		public IInjectionBinding ToName(object n)
		{
			_binder.Rename(this, n);
			return this;
		}

		public IInjectionBinding CrossContext()
		{
			crossContext = true;
			_binder.ShareCrossContext(this);
			return this;
		}
	}

	/// <summary>Binds types (and names) to classes, singletons or values; bindings marked CrossContext are
	/// kept in a binder shared by every context created after the first one.</summary>
	public class InjectionBinder : IInjectionBinder, IInjector
	{
		class Point { public PropertyInfo property; public object name; }

		static readonly Dictionary<Type, Point[]> _points = new Dictionary<Type, Point[]>();
		static readonly Dictionary<Type, MethodInfo[]> _postConstructs = new Dictionary<Type, MethodInfo[]>();

		readonly Dictionary<Tuple<Type, object>, InjectionBinding> _bindings = new Dictionary<Tuple<Type, object>, InjectionBinding>();
		readonly Dictionary<Type, object> _arguments = new Dictionary<Type, object>();

		public InjectionBinder crossContextBinder { get; set; }

		public IInjector injector { get { return this; } }

		static Tuple<Type, object> Key(Type type, object name) { return Tuple.Create(type, name); }

		public IInjectionBinding Bind<T>() { return Bind(typeof(T)); }

		public IInjectionBinding Bind(Type type)
		{
			var binding = new InjectionBinding(this, type);
			_bindings[Key(type, null)] = binding;
			return binding;
		}

		internal void Rename(InjectionBinding binding, object name)
		{
			if (_bindings.ContainsKey(Key(binding.key, binding.name)) && _bindings[Key(binding.key, binding.name)] == binding)
				_bindings.Remove(Key(binding.key, binding.name));
			binding.name = name;
			_bindings[Key(binding.key, name)] = binding;
			if (binding.crossContext) ShareCrossContext(binding);
		}

		internal void ShareCrossContext(InjectionBinding binding)
		{
			if (crossContextBinder != null)
				crossContextBinder._bindings[Key(binding.key, binding.name)] = binding;
		}

		public void Unbind<T>() { Unbind(typeof(T), null); }

		public void Unbind(Type type) { Unbind(type, null); }

		// As StrangeIoC's cross-context binder: the context's own binding goes; a binding it shared with the
		// other contexts stays shared (they still find it), while this context finds what it binds next.
		public void Unbind(Type type, object name)
		{
			_bindings.Remove(Key(type, name));
		}

		public IInjectionBinding GetBinding<T>() { return GetBinding(typeof(T), null); }

		public IInjectionBinding GetBinding(Type type, object name) { return Find(type, name); }

		InjectionBinding Find(Type type, object name)
		{
			InjectionBinding binding;
			if (_bindings.TryGetValue(Key(type, name), out binding)) return binding;
			if (crossContextBinder != null && crossContextBinder._bindings.TryGetValue(Key(type, name), out binding)) return binding;
			return null;
		}

		public T GetInstance<T>() { return (T)GetInstance(typeof(T), null); }

		public T GetInstance<T>(object name) { return (T)GetInstance(typeof(T), name); }

		public object GetInstance(Type type) { return GetInstance(type, null); }

		public object GetInstance(Type type, object name)
		{
			object argument;
			if (name == null && _arguments.TryGetValue(type, out argument)) return argument;

			var binding = Find(type, name);
			if (binding == null)
				throw new InjectionException("Injection has no binding for " + type + (name == null ? "" : " named " + name));

			var injector = binding.owner;
			if (binding.hasValue)
			{
				if (!binding.injected)
				{
					binding.injected = true;
					injector.Inject(binding.value);
				}
				return binding.value;
			}
			if (binding.singleton)
			{
				binding.hasValue = true;
				binding.injected = true;
				// Only the parameterless constructor is used in this stub (also for the
				// non-singleton instance below); StrangeIoC instead picks a constructor (the one
				// marked [Construct], else the one with the fewest parameters) and injects its
				// arguments.
				binding.value = Activator.CreateInstance(binding.concrete);
				injector.Inject(binding.value);
				return binding.value;
			}
			return injector.Inject(Activator.CreateInstance(binding.concrete));
		}

		/// <summary>Injects the target with the given values standing for their types (a signal's arguments).</summary>
		public object Inject(object target, IList<Type> types, IList<object> values)
		{
			for (int i = 0; types != null && i < types.Count; i++)
				if (!_arguments.ContainsKey(types[i])) _arguments[types[i]] = values != null && i < values.Count ? values[i] : null;
			try
			{
				return Inject(target);
			}
			finally
			{
				_arguments.Clear();
			}
		}

		public object Inject(object target)
		{
			if (target == null) return null;
			var type = target.GetType();
			foreach (var point in PointsOf(type))
				point.property.SetValue(target, GetInstance(point.property.PropertyType, point.name), null);
			foreach (var method in PostConstructsOf(type))
				method.Invoke(target, null);
			return target;
		}

		static Point[] PointsOf(Type type)
		{
			Point[] points;
			if (!_points.TryGetValue(type, out points))
			{
				points = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
					.Where(p => p.CanWrite && p.GetIndexParameters().Length == 0)
					.Select(p => new { p, a = (InjectAttribute)Attribute.GetCustomAttribute(p, typeof(InjectAttribute), true) })
					.Where(x => x.a != null)
					.Select(x => new Point { property = x.p, name = x.a.name })
					.ToArray();
				_points[type] = points;
			}
			return points;
		}

		static MethodInfo[] PostConstructsOf(Type type)
		{
			MethodInfo[] methods;
			if (!_postConstructs.TryGetValue(type, out methods))
			{
				methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.Select(m => new { m, a = m.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Name == "PostConstruct") })
					.Where(x => x.a != null && x.m.GetParameters().Length == 0)
					.OrderBy(x => Priority(x.a))
					.Select(x => x.m)
					.ToArray();
				_postConstructs[type] = methods;
			}
			return methods;
		}

		static int Priority(object attribute)
		{
			var property = attribute.GetType().GetProperty("priority");
			return property == null ? 0 : Convert.ToInt32(property.GetValue(attribute, null));
		}
	}
}
