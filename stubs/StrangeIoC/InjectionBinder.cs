// Stand-in for StrangeIoC's injector (strange.extensions.injector): bindings, singletons, named values, [Inject] properties.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace strange.extensions.injector.impl
{
    public class InjectionBinding
    {
        internal readonly Type type;
        internal Type concrete;
        internal object name;
        internal object value;
        internal bool singleton;

        internal InjectionBinding(Type type)
        {
            this.type = type;
        }

        public InjectionBinding To<T>()
        {
            concrete = typeof(T);
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            singleton = true;
            return this;
        }

        public InjectionBinding ToValue(object value)
        {
            this.value = value;
            return this;
        }

        public InjectionBinding ToName(object name)
        {
            this.name = name;
            return this;
        }
    }

    public class InjectionBinder
    {
        private readonly List<InjectionBinding> _bindings = new List<InjectionBinding>();

        public InjectionBinding Bind<T>()
        {
            InjectionBinding binding = new InjectionBinding(typeof(T));
            _bindings.Add(binding);
            return binding;
        }

        internal object GetInstance(Type type, object name)
        {
            InjectionBinding binding = _bindings.FindLast(b => b.type == type && Equals(b.name, name));
            if (binding == null)
            {
                // StrangeIoC throws its own InjectionException here.
                throw new InvalidOperationException("No injection binding for " + type + (name == null ? "" : " named " + name));
            }
            if (binding.value != null)
            {
                return binding.value;
            }
            object instance = Activator.CreateInstance(binding.concrete ?? type);
            if (binding.singleton)
            {
                binding.value = instance;
            }
            // Unlike StrangeIoC, no [PostConstruct] methods are called after injection, and
            // Activator.CreateInstance needs a parameterless constructor where StrangeIoC can
            // inject constructor arguments.
            Inject(instance, null);
            return instance;
        }

        // Sets every [Inject] property of target; an unnamed property that the view fits gets the view (mediators).
        internal void Inject(object target, object view)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                InjectAttribute inject = property.GetCustomAttribute<InjectAttribute>();
                if (inject == null)
                {
                    continue;
                }
                bool isView = view != null && inject.name == null && property.PropertyType.IsInstanceOfType(view);
                property.SetValue(target, isView ? view : GetInstance(property.PropertyType, inject.name));
            }
        }
    }
}
