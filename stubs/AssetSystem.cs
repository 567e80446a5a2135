// Stand-in for the attributes and markers of the early Visual Studio "AssetSystem" composition
// (Microsoft.VisualStudio.AssetSystem and its CommonAttributes and ServiceManagement namespaces).
// The host that reads them is AssetHost, in Composition.cs.
using System;

namespace Microsoft.VisualStudio.AssetSystem
{
    // On a class that provides a service; without ServiceType the class's single interface is the service.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceProductionAttribute : Attribute
    {
        public Type ServiceType { get; set; }
    }

    // On a field that the host sets to the service of the field's type.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ServiceConsumptionAttribute : Attribute
    {
    }

    // On an interface that an application declares as a service contract.
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class ServiceDefinitionAttribute : Attribute
    {
    }

    // On a class (an extension object) or a DataExtension field (metadata only) for an extension point.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class ExtensionProductionAttribute : Attribute
    {
        public ExtensionProductionAttribute(Type extensionType)
        {
            ExtensionType = extensionType;
        }

        public Type ExtensionType { get; }
    }

    // The value of a data-extension field; the metadata lives in the field's attributes.
    public sealed class DataExtension
    {
        public static readonly DataExtension Default = new DataExtension();

        DataExtension()
        {
        }
    }

    // The application's start object; the host hands it out through AssetHost.GetEntryPoint.
    public interface IEntryPoint
    {
    }
}

namespace Microsoft.VisualStudio.AssetSystem.CommonAttributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class NameAttribute : Attribute
    {
        public NameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    // Places an extension before or after the extension with that Name.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class OrderAttribute : Attribute
    {
        public string Before { get; set; }
        public string After { get; set; }
    }
}

namespace Microsoft.VisualStudio.AssetSystem.ServiceManagement
{
    // Imported by the project but nothing of it is used.
    public interface IServiceBroker
    {
    }
}
