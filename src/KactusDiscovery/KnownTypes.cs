using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Hands each operation's serializer the types named by that operation's own
    /// [ServiceKnownType] attributes, so that COM variant arrays (object[] inside object) travel.
    /// .NET Framework does so by itself; Mono's formatter does not. Called for both ends of an
    /// endpoint: the client's factory and the server's host.
    /// </summary>
    public static class KnownTypes
    {
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                IList<Type> types = operation.SyncMethod.GetCustomAttributes(typeof(ServiceKnownTypeAttribute), false)
                    .Cast<ServiceKnownTypeAttribute>().Select(a => a.Type).ToList();
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new OperationKnownTypes(operation, types));
            }
        }

        private class OperationKnownTypes : DataContractSerializerOperationBehavior
        {
            private readonly IList<Type> types;

            public OperationKnownTypes(OperationDescription operation, IList<Type> types) : base(operation)
            {
                this.types = types;
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                return new DataContractSerializer(type, name, ns, types);
            }
        }
    }
}
