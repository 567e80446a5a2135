// Stand-in for the early Visual Studio "AssetSystem" composition host. It reads the AssetSystem attributes
// of an application assembly, registers the platform's services and the application's, fills the
// platform registries from the data exports, creates the extension objects and sets consumer fields.
// Composing creates no WPF object: the entry point (the WPF Application) is created by GetEntryPoint.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.VisualStudio.AssetSystem.CommonAttributes;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Adornments;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.UI.Text.AdornmentLibrary.Squiggles;
using Microsoft.VisualStudio.UI.Undo;
using Microsoft.VisualStudio.Utilities;

namespace Microsoft.VisualStudio.AssetSystem
{
    public static class AssetHost
    {
        const BindingFlags Declared =
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        // Application classes whose static constructors set consumer fields back to null.
        static readonly string[] ResettingClasses =
        {
            "Assets.ClassifierWorkflows", "Assets.ClassifierStatics", "Assets.ZoomSettings",
            "Assets.EditorProviderInitializer", "Assets.MarkMarginHandlers",
        };

        static readonly object sync = new object();
        static readonly HashSet<Assembly> composed = new HashSet<Assembly>();
        // Application services are created on first use, from their producing class.
        static readonly Dictionary<Type, Type> producers = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, List<object>> extensions = new Dictionary<Type, List<object>>();
        static readonly Dictionary<Type, object> services = new Dictionary<Type, object>
        {
            [typeof(IContentTypeRegistry)] = new ContentTypeRegistry(),
            [typeof(ITextBufferFactory)] = new TextBufferFactory(),
            [typeof(ITextEditorFactory)] = new TextEditorFactory(),
            [typeof(ITextBufferDocumentFactory)] = new TextBufferDocumentFactory(),
            [typeof(IUndoHistoryRegistry)] = new UndoHistoryRegistry(),
            [typeof(ISquiggleProviderFactory)] = new SquiggleProviderFactory(),
            [typeof(ITextMarkerAdornmentProviderFactory)] = new TextMarkerAdornmentProviderFactory(),
            [typeof(IEditorOperationsProvider)] = new EditorOperationsProvider(),
            [typeof(IFindLogic)] = new FindLogic(),
            [typeof(IClassificationTypeRegistry)] = new ClassificationTypeRegistry(),
            [typeof(IClassificationFormatMap)] = new ClassificationFormatMap(),
            [typeof(ICompletionBrokerMap)] = new CompletionBrokerMap(),
            [typeof(ISignatureHelpBrokerMap)] = new SignatureHelpBrokerMap(),
        };

        // Composes the application once; later calls for the same assembly do nothing.
        public static void Compose(Assembly application)
        {
            lock (sync)
            {
                if (!composed.Add(application)) return;
                var dataExports = new List<FieldInfo>();
                var staticConsumers = new List<FieldInfo>();
                var extensionClasses = new List<Type>();
                foreach (Type type in LoadableTypes(application))
                {
                    try
                    {
                        var production = type.GetCustomAttribute<ServiceProductionAttribute>();
                        if (production != null) producers[production.ServiceType ?? ServiceOf(type)] = type;
                        if (type.IsDefined(typeof(ExtensionProductionAttribute), false)) extensionClasses.Add(type);
                        foreach (FieldInfo field in type.GetFields(Declared))
                        {
                            if (field.IsDefined(typeof(ExtensionProductionAttribute), false)) dataExports.Add(field);
                            if (field.IsStatic && field.IsDefined(typeof(ServiceConsumptionAttribute), false)) staticConsumers.Add(field);
                        }
                    }
                    catch (Exception e) when (e is TypeLoadException || e is IOException)
                    {
                        // Its attributes need an assembly this machine lacks (WPF off Windows): nothing to compose.
                    }
                }
                AddDataExports(dataExports);
                AddExtensionObjects(extensionClasses);
                InjectStatics(application, staticConsumers);
            }
        }

        // Creates the application's entry point on first call; null when the application produces none.
        public static IEntryPoint GetEntryPoint() => GetService<IEntryPoint>();

        // The platform's or the application's service of that type, or null.
        public static T GetService<T>() where T : class
        {
            lock (sync) return Resolve(typeof(T)) as T;
        }

        // The extension objects for an extension point, in their [Order] order.
        internal static IReadOnlyList<object> GetExtensions(Type extensionPoint)
        {
            lock (sync) return extensions.TryGetValue(extensionPoint, out List<object> list) ? list.ToArray() : new object[0];
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        // Without a ServiceType the service is the class's one interface, or its one [ServiceDefinition] interface.
        static Type ServiceOf(Type type)
        {
            Type[] interfaces = type.GetInterfaces();
            if (interfaces.Length != 1)
                interfaces = interfaces.Where(i => i.IsDefined(typeof(ServiceDefinitionAttribute), false)).ToArray();
            if (interfaces.Length != 1)
                throw new InvalidOperationException(type + " produces a service but does not name its ServiceType.");
            return interfaces[0];
        }

        static object Resolve(Type serviceType)
        {
            if (services.TryGetValue(serviceType, out object service)) return service;
            if (!producers.TryGetValue(serviceType, out Type producer)) return null;
            service = Activator.CreateInstance(producer, nonPublic: true);
            services[serviceType] = service;
            InjectInstance(service);
            return service;
        }

        // Sets the instance consumer fields, after the constructor has run (constructors set them to null).
        static void InjectInstance(object instance)
        {
            for (Type type = instance.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Declared))
                {
                    if (field.IsStatic || !field.IsDefined(typeof(ServiceConsumptionAttribute), false)) continue;
                    object service = Resolve(field.FieldType);
                    if (service != null) field.SetValue(instance, service);
                }
            }
        }

        // Data exports carry only metadata. Content types come first, so that the extension map can name them.
        static void AddDataExports(List<FieldInfo> fields)
        {
            var contentTypes = (IContentTypeRegistry)services[typeof(IContentTypeRegistry)];
            var classificationTypes = (IClassificationTypeRegistry)services[typeof(IClassificationTypeRegistry)];
            var formats = (IClassificationFormatMap)services[typeof(IClassificationFormatMap)];
            foreach (FieldInfo field in Exports(fields, typeof(IContentTypeExtension)))
            {
                contentTypes.AddContentType(
                    Metadata<NameAttribute>(field).Name,
                    field.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName,
                    field.GetCustomAttribute<ContentTypeAttribute>()?.ContentTypeName);
            }
            foreach (FieldInfo field in Exports(fields, typeof(IExtensionToContentTypeExtension)))
            {
                var map = Metadata<ExtensionToContentTypeAttribute>(field);
                contentTypes.AddFileExtension(map.Extension, map.ContentType);
            }
            foreach (FieldInfo field in Exports(fields, typeof(IClassificationTypeExtension)))
                classificationTypes.CreateClassificationType(Metadata<ClassificationTypeAttribute>(field).Name);
            foreach (FieldInfo field in Exports(fields, typeof(IClassificationFormatExtension)))
                formats.AddFormat(Metadata<ClassificationTypeAttribute>(field).Name);
        }

        static IEnumerable<FieldInfo> Exports(List<FieldInfo> fields, Type extensionPoint) =>
            fields.Where(f => f.GetCustomAttribute<ExtensionProductionAttribute>().ExtensionType == extensionPoint);

        static T Metadata<T>(MemberInfo member) where T : Attribute =>
            member.GetCustomAttribute<T>()
            ?? throw new InvalidOperationException(member.DeclaringType + "." + member.Name + " lacks [" + typeof(T).Name + "].");

        static void AddExtensionObjects(List<Type> classes)
        {
            foreach (Type type in classes)
            {
                Type extensionPoint = type.GetCustomAttribute<ExtensionProductionAttribute>().ExtensionType;
                if (!extensions.TryGetValue(extensionPoint, out List<object> list))
                    extensions[extensionPoint] = list = new List<object>();
                object extension = Activator.CreateInstance(type, nonPublic: true);
                InjectInstance(extension);
                list.Add(extension);
            }
            foreach (Type extensionPoint in extensions.Keys.ToArray())
                extensions[extensionPoint] = Ordered(extensions[extensionPoint]);
        }

        // Each extension goes before those its [Order(Before)] names and after those its [Order(After)] names;
        // otherwise the order stays. Names that no extension carries (the platform's own) are ignored.
        static List<object> Ordered(List<object> items)
        {
            var pending = new List<object>(items);
            var ordered = new List<object>();
            while (pending.Count > 0)
            {
                object next = pending.FirstOrDefault(i => !pending.Any(j => j != i && Precedes(j, i))) ?? pending[0];
                pending.Remove(next);
                ordered.Add(next);
            }
            return ordered;
        }

        static bool Precedes(object first, object second)
        {
            string firstName = first.GetType().GetCustomAttribute<NameAttribute>()?.Name;
            string secondName = second.GetType().GetCustomAttribute<NameAttribute>()?.Name;
            return first.GetType().GetCustomAttributes<OrderAttribute>().Any(o => o.Before != null && o.Before == secondName)
                || second.GetType().GetCustomAttributes<OrderAttribute>().Any(o => o.After != null && o.After == firstName);
        }

        // Static constructors that reset consumer fields run first, so the services set afterwards stay.
        static void InjectStatics(Assembly application, List<FieldInfo> consumers)
        {
            IEnumerable<Type> resetting = ResettingClasses.Select(name => application.GetType(name, false)).Where(t => t != null);
            foreach (Type type in consumers.Select(f => f.DeclaringType).Concat(resetting).Distinct())
            {
                try
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                }
                catch (TypeInitializationException)
                {
                    // The application's own initialisation failed; its fields still get their services.
                }
            }
            foreach (FieldInfo field in consumers)
            {
                object service = Resolve(field.FieldType);
                if (service != null) field.SetValue(null, service);
            }
        }
    }
}
