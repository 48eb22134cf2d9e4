/*
 * Single lazily created factory for ILayer types from this assembly. The first Instance access
 * builds it and registers the assembly; later accesses return the same object.
 */
using Editor.Core.Utils;
using System.Reflection;

namespace MapEditor
{
    public class LayerFactory : ReflectionFactory<ILayer>
    {
        private static LayerFactory instance;

        public static LayerFactory Instance
        {
            get 
            {
                if (instance == null)
                {
                    instance = new LayerFactory();
                    instance.RegisterTypes();
                }

                return instance;
            }
        }

        private LayerFactory()
        {
            
        }

        private void RegisterTypes()
        {
            AddAssembly(GetType().Assembly);
        }
    }
}
