using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace SoftMaxPro.AutomationExtensions;

using SoftMaxPro.AutomationInterface;

/// <summary>
/// Customize the WCF Data Contract Serialization/Deserialization
/// </summary>
public class NetDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
{
	/// <summary>
	/// Customize the WCF Data Contract serialization.
	/// </summary>
	public NetDataContractSerializerOperationBehavior(OperationDescription operationDescription)
		: base(operationDescription)
	{
	}

	/// <summary>
	/// Customize the WCF Data Contract serialization.
	/// </summary>
	/// <param name="type">A type value that specifies the type of XML object to serialize.</param>
	/// <param name="name">The local name of the generated schema. This value can be null. The default value is the type name specified in the XML serialization attributes.</param>
	/// <param name="ns">The namespace of the generated schema. The default value is the namespace of the serialized type.</param>
	/// <param name="knownTypes">A list of types that can be serialized by this serializer. This value can be null. For more information, see the documentation for the <xref:System.Runtime.Serialization.DataContractSerializer.%23ctor(System.Type,System.Xml.XmlDictionaryString,System.Xml.XmlDictionaryString,System.Collections.Generic.IEnumerable%7bSystem.Type%7d,System.Int32,System.Boolean,System.Boolean,System.Runtime.Serialization.IDataContractSurrogate)> constructor.</param>
	/// <returns>The serializer.</returns>
	public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
	{
		// The string-named overload never substitutes types; only the XmlDictionaryString overload
		// below does.
		return CreateDataContractSerializer(type, name, ns, knownTypes);
	}

	/// <summary>
	/// Creates a new XML Serializer to handle serialization of the return value or any of the arguments.
	/// </summary>
	private static XmlObjectSerializer CreateDataContractSerializer(Type type, string name, string ns, IList<Type> knownTypes)
	{
		return new DataContractSerializer(type, name, ns, knownTypes);
	}

	/// <summary>
	/// Customize the WCF Data Contract serialization.
	/// </summary>
	/// <param name="type">A type value that specifies the type of XML object to serialize.</param>
	/// <param name="name">The local name in a System.Xml.XmlDictionaryString object of the generated schema. This value can be null.The default value is the type name specified in the XML serialization attributes.</param>
	/// <param name="ns">The namespace in a System.Xml.XmlDictionaryString object of the generated schema. The default value is the namespace of the serialized type.</param>
	/// <param name="knownTypes">A list of types that can be serialized by this serializer. This value can be null. For more information, see the documentation for the <xref:System.Runtime.Serialization.DataContractSerializer.%23ctor(System.Type,System.Xml.XmlDictionaryString,System.Xml.XmlDictionaryString,System.Collections.Generic.IEnumerable%7bSystem.Type%7d,System.Int32,System.Boolean,System.Boolean,System.Runtime.Serialization.IDataContractSurrogate)> constructor.</param>            
	/// <returns>The serializer.</returns>
	public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
	{
		// Replaces each interface base type with its extended subclass, so the serializer writes
		// and reads the subclass's extra fields under the operation's expected name and namespace.
		// The match is on exact type only; a subclass or array of these types is not swapped.
		if (type == typeof(InstrumentStatus))
			return new DataContractSerializer(typeof(SMPInstrument), name, ns, knownTypes);
		else if (type == typeof(AutomationCommand))
			return new DataContractSerializer(typeof(SMPAutomationCommand), name, ns, knownTypes);
		else if (type == typeof(ErrorInfo))
			return new DataContractSerializer(typeof(SMPErrorInfo), name, ns, knownTypes);
		else if (type == typeof(InstrumentData))
			return new DataContractSerializer(typeof(SMPInstrumentData), name, ns, knownTypes);

		// All other types are serialized as declared.
		return new DataContractSerializer(type, name, ns, knownTypes);
	}
}
