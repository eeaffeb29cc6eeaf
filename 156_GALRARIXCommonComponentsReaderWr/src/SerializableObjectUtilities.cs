using GALRARIX.CommonComponents.Converters;
using GALRARIX.CommonComponents.ErrorHandling;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;
using System.Collections.ObjectModel;
using System;
namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// Holds an object while its fields and properties are filled in
    /// </summary>
    internal class ValueTypeObjectHolder
    {
        public object ValObject;
    }

    /// <summary>
    /// Support for the Serialization Framework
    /// Contains standard utilities used while working with serialziation framwork
    /// </summary>
    public class SerializableObjectUtilities
    {
        /// <summary>
        /// description behind value null
        /// </summary>
        public static string s_ValueNull="$VN";

        /// <summary>
        /// Return .Net type for ReaderType
        /// </summary>
        private static System.Type ReaderWriterToDotNetType(DataTypes type)
        {
            // Only these seven storage types map to a .NET type; eUInt, eUShort, sections and
            // streams give null, so ReadValue treats them as not primitive and skips them.
            switch (type)
            {
                case DataTypes.TypeString : return typeof(string);
                case DataTypes.TypeByte : return typeof(byte);
                case DataTypes.TypeDouble : return typeof(double);
                case DataTypes.TypeInt : return typeof(int);
                case DataTypes.TypeInt64 : return typeof(long);
                case DataTypes.TypeSingle : return typeof(float);
                case DataTypes.TypeShort : return typeof(short);
                default : return null;
            }
        }

        /// <summary>
        /// Check if the .net type is a primitive type
        /// </summary>
        private static bool IsPrimitiveType(System.Type arrayElementType)
        {
            // bool counts as primitive here, so it goes down the primitive path; on write it is
            // stored as a byte of 1 or 0 and read back by ReadPrimitive.
            return (arrayElementType == typeof(short)
                || arrayElementType == typeof(ushort)
                || arrayElementType == typeof(uint)
                || arrayElementType == typeof(int)
                || arrayElementType == typeof(string)
                || arrayElementType == typeof(ulong)
                || arrayElementType == typeof(double)
                || arrayElementType == typeof(long)
                || arrayElementType == typeof(ulong)
                || arrayElementType == typeof(byte)
                || arrayElementType == typeof(float)
                || arrayElementType == typeof(bool));
        }

        /// <summary>
        /// Checks whether the given property of type PropertyInfo is a public read/write property and returns true in that case, otherwise false
        /// </summary>
        public static bool IsPublicReadWriteProperty(PropertyInfo propInfo)
        {
            // CanRead and CanWrite are also true for non-public accessors, so the
            // GetGetMethod(false) and GetSetMethod(false) checks are what restrict this to public
            // get and set.
            return (propInfo.CanRead == true)
                    && (propInfo.CanWrite == true)
                    && (propInfo.GetGetMethod(false) != null)
                    && (propInfo.GetSetMethod(false) != null);
        }

        /// <summary>
        /// Checks if the given property info represents a read only ICollection type property
        /// </summary>
        public static bool IsGetterOnlyICollectionTypeProperty(PropertyInfo propInfo)
        {
            // A read-only collection property cannot be assigned, so such a property is matched
            // here so that its items can be added into the instance it already holds.
            return (propInfo.CanRead == true)
                   && (propInfo.CanWrite ==false)
                   && IsInterfaceOrImplementedType(propInfo.PropertyType, typeof(ICollection<>));
        }

        /// <summary>
        /// Checks the given type is indeed the an interface or one of the types implementing an interface
        /// </summary>
        public static bool IsInterfaceOrImplementedType(System.Type type, System.Type interfaceType)
        {
            // GetInterface matches by name, ignoring case, so any interface with the same simple
            // name in another namespace also matches.
            return type.IsAssignableFrom(interfaceType) || (type.GetInterface(interfaceType.Name, true) != null);
        }

        /// <summary>
        /// Writes the given item into current element of subwriter
        /// </summary>
        public static void WriteItem(ISectionWriter sectionWriter, object item, string description)
        {
            //whether the item is null or not
            if (null == item)
            {
                //store a special character in the section section as it represents empty section or
                //otherwise SectionReader would throw exception on no.of entries =0 in a section
                sectionWriter.WriteByte(s_ValueNull, 1);
            }
            else if (IsInterfaceOrImplementedType(item.GetType(), typeof(ISerializableObject)))
            {
                //If the item to be written is of SerializableObject type, store as WriteSerializableObject
                WriteSerializableObject(sectionWriter, item as ISerializableObject, description);
            }
            else if (IsPrimitiveType(item.GetType()))
            {
                // The runtime type is passed rather than a declared type, so a boxed value is
                // written with the storage type of its actual value.
                WritePrimitive(sectionWriter, item.GetType(), item, description);
            }
            else
            {
                // Anything neither serializable nor primitive is written field by field and
                // property by property through reflection.
                WriteNonPrimitive(sectionWriter, item,description);
            }
        }

        /// <summary>
        /// Writes the given item into current element of subwriter
        /// </summary>
        public static void WriteListItem<T>(ISectionWriter sectionWriter, IEnumerable<T> item, string description)
        {
            //whether the item is null or not
            if (null == item)
            {
                //store a special character in the section section as it represents empty section or
                //otherwise SectionReader would throw exception on no.of entries =0 in a section
                sectionWriter.WriteByte(s_ValueNull, 1);
            }
            else
            {
                // A null stream writer leaves nothing written for this description, and a reader
                // will then find no element of that name.
                IStreamWriter streamWriter = sectionWriter.GetStreamWriter(description);

                if (null != streamWriter)
                {
                    WriterHelper.SaveArray<T>(streamWriter, item);

                    // Done must follow SaveArray so the stream is closed off before the next
                    // element is written into the section.
                    streamWriter.Done();
                }
            }
        }

        /// <summary>
        /// This method writes a sub element with the contents of serialzable object item at current writer's location
        /// </summary>
        private static void WriteSerializableObject(ISectionWriter sectionWriter, ISerializableObject item, string description)
        {
            //create a Section Composite item with given data
            SectionObject sectionToWrite = new SectionObject(description) {Version = item.Version};

            //create a  SubWriter and pass this on to serizlaible object's Serialize method
            ISectionWriter subWriter = sectionWriter.GetSectionWriter(sectionToWrite);
            // The sub writer inherits the parent's RemoveRuntimeInfo setting, so nested objects
            // are written with the same option.
            subWriter.RemoveRuntimeInfo = sectionWriter.RemoveRuntimeInfo;
            
            // The object writes its own contents into the sub writer; the section already carries
            // its Version for the reader.
            item.Serialize(subWriter);

            // Done ends the subsection; anything written to sectionWriter before this call would
            // land inside the object's section.
            subWriter.Done();
        }

        /// <summary>
        /// Write the passed non primitive item to the writer
        /// </summary>
        private static void WriteNonPrimitive(ISectionWriter writer, object item, string description)
        {
            //create a Section Composite item with given data
            SectionObject sectionToWrite = new SectionObject(description) {Version = 1};

            // Create a SubWriter to write the fields and properties into
            ISectionWriter subWriter = writer.GetSectionWriter(sectionToWrite);

            // Only public instance members of the runtime type are written; private state is not
            // stored.
            System.Type currentType = item.GetType();

            //Get the fields list and store each field as an element
            FieldInfo[] fieldInfos = currentType.GetFields(BindingFlags.Instance | BindingFlags.Public);

            //Get all the Properties of Public read write kind- as we store them as an element
            var propertyInfos =
                currentType.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(IsPublicReadWriteProperty);

            // Properties are written before fields, and each one under its own member name,
            // because ReadValue finds the member again by that name.
            foreach (var property in propertyInfos)
            {
                Type propertyType = property.PropertyType;
                string name = property.Name;
                // A property whose value is null is skipped by WritePrimitive, so on read that
                // member keeps whatever value it has when the object is created.
                object value = property.GetValue(item, null);
                WritePrimitive(subWriter, propertyType, value, name);
            }

            foreach (var field in fieldInfos)
            {
                Type fieldType = field.FieldType;
                string name = field.Name;
                // A field that is null is skipped in the same way, so a null field does not appear
                // in the section at all.
                object value = field.GetValue(item /*we are using Reflection.Field.GetValue(<instance>)api here, we need <instance> not <type>. Hence item is passed*/);
                WritePrimitive(subWriter, fieldType, value, name);
            }

            //termiante the sub writer
            subWriter.Done();
        }
       
        /// <summary>
        /// This method writes the prmitive value at the writer's current possition
        /// </summary>
        private static void WritePrimitive(ISectionWriter writer, Type type, object value, string description)
        {
            // Null values write nothing here; unlike WriteItem, no "$VN" marker is stored.
            if (null == value)
                return;

            // The type test follows the declared member type, while the cast uses the boxed value,
            // so a value of another type under a declared type would throw InvalidCastException.
            if(type == typeof(string))
               writer.WriteString(description, value.ToString());
            else if(type == typeof(int) || type == typeof(int))
               writer.WriteInt(description, (int) value);
            else if(type == typeof(uint) || type == typeof(uint))
               writer.WriteUInt(description, (uint) value);
            else if(type == typeof(short) || type == typeof(short))
               writer.WriteShort(description, (short) value);
            else if(type == typeof(ushort) || type == typeof(ushort))
               writer.WriteUShort(description, (ushort) value);
            else if(type == typeof(byte))
               writer.WriteByte(description, (byte) value);
            else if(type == typeof(double))
               writer.WriteDouble(description, (double) value);
            else if(type == typeof(float))
               writer.WriteSingle(description, (float) value);
            else if(type == typeof(long) || type == typeof(ulong) || type == typeof(ulong)) // ulong can't be typecasted properly, it can be only through convertor
               writer.WriteInt64(description, (long) value);
            else if(type == typeof(bool))
                writer.WriteByte(description, (byte)((bool)value?1:0));
            else
            {
                // Support for (non-primitive) SerializableObject and Array
                WriteItem(writer, value, description);
            }
        }

        /// <summary>
        /// Writes the given items into current element of subwriter
        /// </summary>
        public static void WriteList<T>(ISectionWriter sectionWriter, IEnumerable<T> valuesList, string description)
        {            
            // Primitive element types go into one flat stream; all other element types become a
            // subsection with one element per item.
            if(IsPrimitiveType(typeof(T)))
            {
                IStreamWriter streamWriter =sectionWriter.GetStreamWriter(description);
                // A null list is written as an empty stream, so on read it comes back as an empty
                // sequence, not as null.
                if(null == valuesList)
                    streamWriter.WriteStreamValues(new T[] { });
                else
                    streamWriter.WriteStreamValues(valuesList);
                // Done must close the stream before the caller writes the next element into this
                // section.
                streamWriter.Done();
            }
            else
            {
                //create a Section Composite item with given data
                SectionObject sectionToWrite = new SectionObject(description) { Version = 1 };

                //create subsection
                ISectionWriter subWriter = sectionWriter.GetSectionWriter(sectionToWrite);
                // The sub writer inherits the parent's RemoveRuntimeInfo setting so that list
                // items are written with the same option.
                subWriter.RemoveRuntimeInfo = sectionWriter.RemoveRuntimeInfo;

                // Item names are the description cut before the first "List", followed by an
                // index; for example "PointList" gives "Point0", "Point1" and so on.
                int index = description.IndexOf("List");
                // When "List" does not occur, the whole description is used as the prefix, for
                // example "Items" gives "Items0".
                string subsectionname = (index != -1) ? description.Substring(0,index): description;
                // The counter starts at zero and rises only for items written, so names run
                // without gaps in enumeration order.
                int count = 0;
                // A null list leaves the subsection with no items; the "$VN" marker is written
                // only for null items, not for a null list.
                if(null != valuesList)
                {
                    foreach (var itemToSave in valuesList)
                    {
                        // Each item is written with WriteItem, so a null item in the list is
                        // stored as a "$VN" byte under its own entry.
                        WriteItem(subWriter, itemToSave, subsectionname + (count++).ToString());
                    }
                }

                //terminate the subsection
                subWriter.Done();
            }
        }

        /// <summary>
        /// Reads an item of the given type from the given element
        /// </summary>
        /// <param name="rootElement">the element holding the item</param>
        public static T ReadItem<T>(IElement rootElement)
        {
            // If the element is missing or marks a null value, return the default value
            if (null == rootElement || rootElement.Name.Equals("$VN") || rootElement.Name.Equals("ValueNull"))
            {
                // Both "$VN" and "ValueNull" count as the null marker, so data written with either
                // name reads back as default(T).
                return default(T); //returns null for reference type and empty for value ype
            }

            // Handle primitive types
            if (IsPrimitiveType(typeof(T)))
            {
                // A primitive T must match the stored type once boxed; for example an eInt element
                // read as long throws InvalidCastException on this unboxing cast.
                return (T) ReadPrimitive(rootElement, typeof(T));
            }
            else // for non-primitive types/serialize objects
            {
                // For non-primitive T the element must be a section; a non-section element gives a
                // null reader here.
                ISectionReader itemReader = rootElement.ReadSection();

                // Types that implement ISerializableObject are first read through their own
                // Deserialize method.
                if (IsInterfaceOrImplementedType(typeof(T), typeof(ISerializableObject)))
                {
                    // If that cast fails, the same element is read again field by field, so the
                    // reflection layout acts as a second way to read it.
                    try
                    {
                        // Read the serializable object.
                        return (T)ReadSerializableObject(itemReader, typeof(T));
                    }
                    catch (InvalidCastException)
                    {
                        // Read the non primitive object
                        return ReadNonPrimitive<T>(rootElement);
                    }
                }
                else
                {
                    // Read the non primitive object
                    return ReadNonPrimitive<T>(rootElement);
                }
            }
        }

        /// <summary>
        /// Reads a stream element as raw doubles; any other element type, or a null element, gives
        /// null.
        /// </summary>
        public static double[] ReadListItem(IElement rootElement)
        {
            // Only eStreamSection elements carry a stream reader; checking the type first avoids
            // asking a value element for one.
            if (null != rootElement && DataTypes.TypeStream == rootElement.Type )
            {
                var streamReader = rootElement.ReadStream();
                if (null != streamReader)
                {
                    int error;
                    // The whole stream is read in one call, so the length must fit in an int.
                    var dataBuffer = streamReader.ReadNextBytes((int)streamReader.ReaderLength, out error);
                    // The array length is the byte length divided by eight; for example 24 bytes
                    // give 3 doubles, and any trailing bytes that do not make a whole double are
                    // dropped.
                    var result = new double[(int)streamReader.ReaderLength / sizeof(double)];
                    ByteArrayConverter.CopyTo(dataBuffer, result);
                    return result;
                }
            }
            // Null here means either no element, a non-stream element or no stream reader.
            return null;
        }

        /// <summary>
        /// Lets callers pick the stored type at run time, for example a concrete type, while T is
        /// the type the result is cast to.
        /// </summary>
        public static T ReadItemOfParticularType<T>(IElement rootElement, Type itemType)
        {
            // Create a generic method
            MethodInfo g = typeof(SerializableObjectUtilities).GetMethod("ReadItem").MakeGenericMethod(new Type[] { itemType });
            // The result of ReadItem for itemType must be castable to T, or this cast throws.
            T itemToRead = (T)g.Invoke(null, new object[] { rootElement });
            return itemToRead;
        }
    
        /// <summary>
        /// This method reads the ISerializableObject from the given section reader
        /// </summary>
        /// <param name="itemReader">the section reader holding the object</param>
        /// <param name="serializableObjectImplemetedType">the type of the object to create</param>
        /// <returns>the deserialized object</returns>
        private static ISerializableObject ReadSerializableObject(ISectionReader itemReader, System.Type serializableObjectImplemetedType)
        {
            // The type needs a public parameterless constructor, since Activator.CreateInstance is
            // called with no arguments.
            ISerializableObject serializedObject = (ISerializableObject) Activator.CreateInstance(serializableObjectImplemetedType);
            // The object reads its own contents from the section reader, so reads must match the
            // order and names it used in Serialize.
            serializedObject.Deserialize(itemReader);
            return serializedObject;
        }

        /// <summary>
        /// This method reads a non-primitive object from the given section
        /// </summary>
        private static T ReadNonPrimitive<T>(IElement rootElement)
        {
            // Get Section Reader
            ISectionReader subsectionReader = rootElement.ReadSection();

            // Get the type instance without calling the constructor
            T t = (T)FormatterServices.GetUninitializedObject(typeof(T));

            // The object is kept in a holder so that each SetValue call works on one boxed copy; a
            // value-type T would otherwise have each field set on a separate copy.
            ValueTypeObjectHolder valTypeObjectHolder = new ValueTypeObjectHolder();
            valTypeObjectHolder.ValObject = t;

            // The loop is a do-while, so an empty section gives a null first element; ReadValue
            // then throws on element.Name.
            IElement element = subsectionReader.GetFirst();
            do
            {
                ReadValue(element, valTypeObjectHolder);
                // Elements are read in stored order; a name seen twice is set twice, and the last
                // value wins.
                element = subsectionReader.GetNext();
            }
            while (element != null);

            // All values read in are in the class.
            t = (T)valTypeObjectHolder.ValObject;
            // Members that were not stored keep their zeroed values, since no constructor ran.
            return t;
        }

        /// <summary>
        /// This method reads the value from the given element reader and view with the given type and returns the
        /// </summary>
        private static object ReadPrimitive(IElement element, System.Type targetType)
        {
            // Value of property/field to be returned
            object itemToRead = null;
            
            // Each check is independent and uses the stored type, not targetType, so the boxed
            // result always has the stored type and only bytes change to suit the target.
            if (DataTypes.TypeString == element.Type)
                itemToRead = element.ReadString();
            
            if (DataTypes.TypeByte == element.Type)
                {
                    // A byte is turned into bool only when the target is bool, so a bool written
                    // as 1 or 0 reads back as true or false.
                    itemToRead = element.ReadByte();

                    if(targetType == typeof(bool) || targetType == typeof(bool))
                    {
                        // Only 1 reads as true; any other byte value reads as false.
                        itemToRead  = (  ((byte)itemToRead   == 1)?true:false);
                    }
                }
            
            // An eInt value stays a boxed int even when the target member is another numeric type.
            if (DataTypes.TypeInt == element.Type)
                        itemToRead = element.ReadInt();

            // eUInt and eUShort are read here, but ReaderWriterToDotNetType gives null for them,
            // so ReadValue does not reach these branches for such elements.
            if (DataTypes.TypeUInt == element.Type)
                itemToRead = element.ReadUInt();

            if (DataTypes.TypeShort == element.Type)
                itemToRead = element.ReadShort();

            if (DataTypes.TypeUShort == element.Type)
                            itemToRead = element.ReadUShort();

            // An ulong written as Int64 comes back as a boxed long, and its later assignment to an
            // ulong member depends on that boxed type.
            if (DataTypes.TypeInt64 == element.Type)
                    itemToRead = element.ReadInt64();

            if (DataTypes.TypeSingle == element.Type)
                    itemToRead = element.ReadSingle();

            if (DataTypes.TypeDouble == element.Type)
                    itemToRead = element.ReadDouble();

            // Any other stored type, such as a section or stream, returns null.
            return itemToRead;
        }

        /// <summary>
        /// This method reads the an entry from the element reader and content is stored in the given generic type
        /// </summary>
        private static void ReadValue(IElement element, ValueTypeObjectHolder valTypeObjectHolder)
        {
            // Get the Field or property with the given name
            FieldInfo fieldInfo =  valTypeObjectHolder.ValObject.GetType().GetField(element.Name);
            // When both a field and a property have this name, the field is used.
            PropertyInfo propertyInfo =  valTypeObjectHolder.ValObject.GetType().GetProperty(element.Name);

            // If the field or the property is not found then return
            Type targetType;
            // Elements with no matching member are skipped, so stored data for members that were
            // removed from the type is ignored.
            if (null != fieldInfo)
                targetType = fieldInfo.FieldType;
            else if (null != propertyInfo)
                targetType = propertyInfo.PropertyType;
            else // if target field or property is not found then 
                return;

            // Stream elements and unmapped types leave this null, and the member is then set to
            // null.
            object itemToRead = null;
            // if the type is primitive type, then proceed as normal to read
            if (IsPrimitiveType(ReaderWriterToDotNetType(element.Type)))
            {
                // utility method to read from the storage type and store it in the targetTypea
                // if the targetType and storage type are different, then it converts and ecords in the given type
                itemToRead = ReadPrimitive(element, targetType);
            }
            else if (DataTypes.TypeSection == element.Type)
            {
                // non-primitive data- SerializableObject or other subobjects. They are stored on as subsections
                // recursively call readItem to fill in all objects
                MethodInfo method =  (typeof(SerializableObjectUtilities).GetMethod("ReadItem")).MakeGenericMethod(new Type[]{targetType});
                // Nested objects are read with ReadItem for the member's declared type, which
                // recurses through the same rules.
                itemToRead = method.Invoke(null, new object[] { element});
            }
            // Check whether field is avaible or property is available
            if (null != fieldInfo)
                fieldInfo.SetValue(valTypeObjectHolder.ValObject, itemToRead);
            else if (null != propertyInfo)
                propertyInfo.SetValue(valTypeObjectHolder.ValObject, itemToRead, null);
        }

        /// <summary>
        /// Helper method to read the given section list and fill it in the given generic list
        /// </summary>
        public static IEnumerable<TElementtype> ReadList<TElementtype>(IElement rootListElement)
        {
            // A missing element and both null markers give null rather than an empty sequence.
            if(null == rootListElement || rootListElement.Name.Equals("$VN") || rootListElement.Name.Equals("ValueNull"))
            {
                // Callers must handle null, as distinct from the empty sequence that an empty
                // stored list gives.
                return null;
            }

            // For primitive types this is the stream reader's sequence, not a List, so the caller
            // should not cast it to List.
            IEnumerable<TElementtype> localList;

            // Handle primitive types
            if (IsPrimitiveType(typeof(TElementtype)))
            {
                // Primitive items are read as one stream, matching how WriteList stored them.
                localList = rootListElement.ReadStream().GetStreamValues<TElementtype>();
            }
            else
            {
                // Create the list
                localList = new List<TElementtype>();
                // Item names are not checked here; every element in the subsection is read as an
                // item, in stored order.
                ISectionReader subsectionReader = rootListElement.ReadSection();

                // Get the first element and keep reading it
                IElement element = subsectionReader.GetFirst();
                // An empty subsection gives an empty list, since GetFirst returns null.
                while (element != null)
                {
                    // A "$VN" entry in the subsection becomes default(TElementtype) in the list.
                    TElementtype itemToRead = ReadItem<TElementtype>(element);
                    (localList as List<TElementtype>).Add(itemToRead);
                    // GetNext moves the reader's shared index, so this loop must not be mixed with
                    // GetElement on the same reader.
                    element = subsectionReader.GetNext();
                }
            }
            // Item order matches the order in which WriteList wrote them.
            return localList;
        }

        /// <summary>
        /// This method reads the given element with TElementtype convertable to TElementInterface  
        /// </summary>
        public static List<TElementInterface> ReadInterfaceList<TElementInterface, TElementtype>(IElement rootListElement)
        {
            // Gives null for a missing element or a null marker, before any section is read.
            if (null == rootListElement || rootListElement.Name.Equals("$VN") || rootListElement.Name.Equals("ValueNull"))
            {
                // The caller must handle null as distinct from an empty list.
                return null;
            }
            
            // Create the list with list of interface types
            List<TElementInterface> localList = new List<TElementInterface>();
            // Unlike ReadList, this always reads a section, so primitive lists stored as streams
            // cannot be read through it.
            ISectionReader subsectionReader = rootListElement.ReadSection();

            // Get the first element and keep reading it
            IElement element = subsectionReader.GetFirst();
            // An empty subsection gives an empty list here.
            while (element != null)
            {
                // Each item is read as the concrete type and then cast through object to the
                // interface type, which throws InvalidCastException if the concrete type does not
                // implement it.
                TElementtype itemToRead = ReadItem<TElementtype>(element);
                // The cast through object is needed because the compiler allows no direct
                // conversion between two unrelated generic parameters.
                localList.Add((TElementInterface)(object)itemToRead);
                // Items keep their stored order.
                element = subsectionReader.GetNext();
            }

            // The returned list holds interface references to the concrete items read.
            return localList;
        }
        

        /// <summary>
        /// Helper method to read the given section list and fill it in the given generic list
        /// </summary>
        public static void ReadList<TElementtype>(IElement rootListElement, ICollection<TElementtype> list)
        {
            // The given collection is left untouched when the element is missing or a null marker.
            if(null == rootListElement || rootListElement.Name.Equals("$VN") || rootListElement.Name.Equals("ValueNull"))
            {
                // Returning here keeps the given collection as it was.
                return;
            }
            
            // Items are added to the existing contents; the collection is not cleared first.
            IEnumerable<TElementtype> localList = ReadList<TElementtype>(rootListElement);
            // CopyItemsToList always calls Add for this collection type, so the collection must
            // accept Add; for example an array throws NotSupportedException.
            CopyItemsToList<ICollection<TElementtype>, TElementtype>(localList, list);
        }

        /// <summary>
        /// Helper method to read the given section list and returns an instance of the given TCollectionType with the items stored in the list
        /// If TCollectionType is not an interface, then it creates an instance of it, otherwise creates List&lt;T&gt;
        /// </summary>
        public static ICollection<TElementtype> ReadList<TCollectiontype, TElementtype>(IElement rootListElement)
        {
            // Null comes back when the element is missing or a null marker, so callers must tell
            // this apart from an empty collection.
            if(null == rootListElement || rootListElement.Name.Equals("$VN") || rootListElement.Name.Equals("ValueNull"))
            {
                // The caller must handle a null result.
                return null;
            }

            //Read the list using ReadList to an IEnumerable
            IEnumerable<TElementtype> localList = ReadList<TElementtype>(rootListElement);

            //create a list instance to fill the items in the above localList
            ICollection<TElementtype> list = CreateListInstance<TElementtype, TCollectiontype>(localList);

            //copy now
            CopyItemsToList<TCollectiontype,TElementtype>(localList, list);
            
            // Return the list
            return list;
        }

        /// <summary>
        /// This method reads the collection from the given element
        /// </summary>
        public static ICollection<TCollectionElement> ReadItemList<TCollectionElement, TElementImplementation>(IElement rootListElement)
        {
            //check whether the element or name or type don't have value null
            if(null == rootListElement || rootListElement.Name.Equals("$VN") || rootListElement.Name.Equals("ValueNull"))
            {
                // The caller must handle null, as distinct from the empty collection returned
                // below.
                return null;
            }

            // The items go through ReadInterfaceList, so the stored data must be a section, not a
            // stream.
            List<TCollectionElement> localList = ReadInterfaceList<TCollectionElement, TElementImplementation>(rootListElement);

            // If the items are not null, then return collections
            if (null != localList)
            {
                // Collection wraps the list without copying it, so the returned collection shares
                // the list read here.
                Collection<TCollectionElement> t = new Collection<TCollectionElement>(localList);
                // The caller gets a Collection of interface references.
                return t;
            }
            else // Return an empty collection 
                return new Collection<TCollectionElement>();
        }

        /// <summary>
        /// Reads the bytes into byte[] buffer
        /// </summary>
        public static byte[] ReadBytes(IElement rootListElement)
        {
            //check whether the element or name or type don't have value null
            if(null == rootListElement || rootListElement.Name.Equals("$VN") || rootListElement.Name.Equals("ValueNull"))
            {
               // The caller must handle null, as distinct from an empty byte array.
               return null;
            }
            
            //get the stream reader from the given element
            IStreamReader streamReader = rootListElement.ReadStream();
            
            // The error code is not checked, so a short or failed read shows only in the returned
            // buffer.
            int error;
            //return the bytes in the stream
            byte[] buffer = streamReader.ReadNextBytes((int)streamReader.Length, out error);
            
            // Uses Length here, whereas ReadListItem uses ReaderLength; both must fit in an int
            // for the cast.
            return buffer;
        }

        /// <summary>
        /// For array types items are set by index, since arrays throw on ICollection.Add.
        /// </summary>
        private static void CopyItemsToList<TCollectiontype, TElementtype>(IEnumerable<TElementtype> localList, ICollection<TElementtype> list)
        {
            // The index counts only array writes, so the items fill the array from the first slot
            // in stored order.
            int i = 0;
            // fill the collection
            foreach (var t in localList)
            {
                // The array test uses TCollectiontype, not the runtime type of list, so the two
                // type arguments must agree.
                if (typeof(TCollectiontype).IsArray)
                {
                    ((Array)(object)list).SetValue(t, i++);
                }
                else
                {
                    // Non-array collections grow by Add, so their existing items are kept.
                    list.Add(t);
                }
            }
        }
        /// <summary>
        /// Arrays are created at the exact item count, interfaces as List, and other types by their
        /// parameterless constructor.
        /// </summary>
        private static ICollection<TElementtype> CreateListInstance<TElementtype, TCollectiontype>(IEnumerable<TElementtype> localList)
        {
            // The result is null when TCollectiontype does not implement ICollection of the
            // element type, and CopyItemsToList will then throw.
            ICollection<TElementtype> list;
            // An array must be sized up front, because it cannot grow later.
            if (typeof(TCollectiontype).IsArray)
            {
                // Counting enumerates localList once more, so a one-shot sequence would be empty
                // on the later copy.
                list = Activator.CreateInstance(typeof(TCollectiontype), new object[] { (from l in localList select l).Count() }) as ICollection<TElementtype>;
            }
            else
            {
                // An interface cannot be created, so List is used in its place.
                if (typeof(TCollectiontype).IsInterface)
                {
                    // A List satisfies any collection interface here only if the caller's
                    // TCollectiontype is one that List implements.
                    list = new List<TElementtype>();
                }
                else
                {
                    // Create the list
                    list = Activator.CreateInstance(typeof(TCollectiontype)) as ICollection<TElementtype>;
                }
            }
            // The list is returned empty; CopyItemsToList fills it.
            return list;
        }

    }
}
