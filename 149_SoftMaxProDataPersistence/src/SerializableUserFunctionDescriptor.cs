/*
 * Converts user-defined function descriptors to and from serializable objects: plain ones,
 * explicit ones with derivative formulas, and differential ones with per-component formulas. Each
 * single-descriptor class copies the model's values in its constructor and builds a new model
 * object in its Get method. Its Serialize and Deserialize write and read its fields as a
 * positional element sequence that must keep the same order. The plural classes hold one array of
 * those wrappers, built from an ObservableCollection and stored as a single list item.
 * Differential functions nest: each function wrapper owns an array of component wrappers and
 * converts each one in turn.
 */
using System.Xml.Serialization;
using SoftMaxPro.ReaderInterface;
using GALRARIX.CommonComponents.ReaderWriter;
using System.Collections.ObjectModel;

namespace SoftMaxPro.DataPersistence
{
	/// <summary>
	/// Name and formula of a plain user function.
	/// </summary>
	public class SerializableFunctionDescriptor : SerializableObject
	{
		#region Data

		private string mName;
		private string mFormula;

		#endregion

		#region Methods

		/// <summary>
		/// Leaves both fields null until Deserialize assigns them.
		/// </summary>
		public SerializableFunctionDescriptor()
		{ }

		/// <summary>
		/// Copies the name and formula strings; the wrapper keeps no reference to the descriptor.
		/// </summary>
		public SerializableFunctionDescriptor(DocumentModelWrapper.FunctionDescriptor descriptor)
		{
			mName = descriptor.Name;
			mFormula = descriptor.Formula;
		}

		public DocumentModelWrapper.FunctionDescriptor GetFunctionDescriptor()
		{
			// The name goes through the constructor and the formula is assigned afterwards, giving
			// a new model object on each call.
			DocumentModelWrapper.FunctionDescriptor descriptor = new DocumentModelWrapper.FunctionDescriptor(mName);
			descriptor.Formula = mFormula;

			return descriptor;
		}

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			// The name is written first and the formula second; Deserialize reads them in that
			// order, starting at GetFirst.
			SerializableObjectUtilities.WriteItem(sectionWriter, mName, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mFormula, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			mName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
			mFormula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());

			return true;
		}

		#endregion
	}

	/// <summary>
	/// Wraps a whole collection of plain function descriptors as one array.
	/// </summary>
	public class SerializableFunctionDescriptors : SerializableObject
	{
		#region Constructors

		public SerializableFunctionDescriptors()
		{ }

		public SerializableFunctionDescriptors(ObservableCollection<DocumentModelWrapper.FunctionDescriptor> descriptors)
		{
			// The array has the collection's length and keeps its order; an empty collection gives
			// a zero-length array.
			FunctionDescriptors = new SerializableFunctionDescriptor[descriptors.Count];
			for (int i = 0; i < descriptors.Count; i++)
			{
				FunctionDescriptors[i] = new SerializableFunctionDescriptor(descriptors[i]);
			}
		} 

		#endregion

		#region Properties

		public SerializableFunctionDescriptor[] FunctionDescriptors { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			// The whole array is written as one list item.
			SerializableObjectUtilities.WriteList(sectionWriter, FunctionDescriptors, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			// The 'as' cast leaves FunctionDescriptors null if ReadList returns anything other
			// than a SerializableFunctionDescriptor[].
			FunctionDescriptors = SerializableObjectUtilities.ReadList<SerializableFunctionDescriptor[], SerializableFunctionDescriptor> (sectionReader.GetFirst()) as SerializableFunctionDescriptor[];

			return true;
		}

		#endregion
	}

	/// <summary>
	/// Like SerializableFunctionDescriptor, with an array of derivative formulas added.
	/// </summary>
	public class SerializableExplicitFunctionDescriptor : SerializableObject
	{
		#region Data

		private string mName;
		private string mFormula;
		private string[] mFunctionDerivativeFormulas;

		#endregion

		#region Methods

		public SerializableExplicitFunctionDescriptor()
		{ }

		public SerializableExplicitFunctionDescriptor(DocumentModelWrapper.ExplicitFunctionDescriptor descriptor)
		{
			mName = descriptor.Name;
			mFormula = descriptor.Formula;
			// Copies the derivative formulas element by element into a new array of the same
			// length, so later changes to the model's array do not reach this wrapper.
			mFunctionDerivativeFormulas = new string[descriptor.FunctionDerivativeFormulas.GetLength(0)];
			for (int i = 0; i < descriptor.FunctionDerivativeFormulas.GetLength(0); i++)
			{
				mFunctionDerivativeFormulas[i] = descriptor.FunctionDerivativeFormulas[i];
			}
		}

		public DocumentModelWrapper.ExplicitFunctionDescriptor GetFunctionDescriptor()
		{
			DocumentModelWrapper.ExplicitFunctionDescriptor descriptor = new DocumentModelWrapper.ExplicitFunctionDescriptor(mName);
			descriptor.Formula = mFormula;
			// No array is allocated here: the loop fills the FunctionDerivativeFormulas array
			// exposed by the newly constructed descriptor, which needs at least as many entries as
			// mFunctionDerivativeFormulas, or the indexing throws.
			for (int i = 0; i < mFunctionDerivativeFormulas.GetLength(0); i++)
			{
				descriptor.FunctionDerivativeFormulas[i] = mFunctionDerivativeFormulas[i];
			}

			return descriptor;
		}

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			SerializableObjectUtilities.WriteItem(sectionWriter, mName, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mFormula, string.Empty);
			// The derivative formulas follow the name and formula as a list item; Deserialize
			// reads the three items back in this order.
			SerializableObjectUtilities.WriteList(sectionWriter, mFunctionDerivativeFormulas, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			mName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
			mFormula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
			mFunctionDerivativeFormulas = SerializableObjectUtilities.ReadList<string[], string>(sectionReader.GetNext()) as string[];

			return true;
		}

		#endregion
	}

	/// <summary>
	/// Collection wrapper for explicit descriptors, built and stored the same way as
	/// SerializableFunctionDescriptors.
	/// </summary>
	public class SerializableExplicitFunctionDescriptors : SerializableObject
	{
		#region Constructors

		public SerializableExplicitFunctionDescriptors()
		{ }

		public SerializableExplicitFunctionDescriptors(ObservableCollection<DocumentModelWrapper.ExplicitFunctionDescriptor> descriptors)
		{
			// One wrapper per descriptor, in collection order; an empty collection gives a
			// zero-length array.
			FunctionDescriptors = new SerializableExplicitFunctionDescriptor[descriptors.Count];
			for (int i = 0; i < descriptors.Count; i++)
			{
				FunctionDescriptors[i] = new SerializableExplicitFunctionDescriptor(descriptors[i]);
			}
		}

		#endregion

		#region Properties

		public SerializableExplicitFunctionDescriptor[] FunctionDescriptors { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			SerializableObjectUtilities.WriteList(sectionWriter, FunctionDescriptors, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			// The 'as' cast leaves FunctionDescriptors null if ReadList returns anything other
			// than a SerializableExplicitFunctionDescriptor[].
			FunctionDescriptors = SerializableObjectUtilities.ReadList<SerializableExplicitFunctionDescriptor[], SerializableExplicitFunctionDescriptor> (sectionReader.GetFirst()) as SerializableExplicitFunctionDescriptor[];

			return true;
		}

		#endregion
	}

	/// <summary>
	/// Formulas of one component of a differential function: mF0Formula, mdFdXFormula, mdJdXFormula
	/// and the mJFormulas array.
	/// </summary>
	public class SerializableDifferentialComponentDescriptor : SerializableObject
	{
		#region Data

		private string mF0Formula;
		private string mdFdXFormula;
		private string mdJdXFormula;
		private string[] mJFormulas;

		#endregion

		#region Methods

		public SerializableDifferentialComponentDescriptor()
		{ }

		public SerializableDifferentialComponentDescriptor(DocumentModelWrapper.DifferentialComponentDescriptor descriptor)
		{
			mF0Formula = descriptor.mF0Formula;
			mdFdXFormula = descriptor.mdFdXFormula;
			mdJdXFormula = descriptor.mdJdXFormula;
			// A new array of the same length is filled element by element, so the wrapper and the
			// model do not share the mJFormulas array.
			mJFormulas = new string[descriptor.mJFormulas.GetLength(0)];
			for (int i = 0; i < mJFormulas.GetLength(0); i++)
			{
				mJFormulas[i] = descriptor.mJFormulas[i];
			}
		}

		public DocumentModelWrapper.DifferentialComponentDescriptor GetComponentDescriptor()
		{
			// This model type is built with no arguments and then has every field set here,
			// including a freshly allocated mJFormulas array, so the result shares no array with
			// the wrapper.
			DocumentModelWrapper.DifferentialComponentDescriptor descriptor = new DocumentModelWrapper.DifferentialComponentDescriptor();
			descriptor.mF0Formula = mF0Formula;
			descriptor.mdFdXFormula = mdFdXFormula;
			descriptor.mdJdXFormula = mdJdXFormula;
			descriptor.mJFormulas = new string[mJFormulas.GetLength(0)];
			for (int i = 0; i < descriptor.mJFormulas.GetLength(0); i++)
			{
				descriptor.mJFormulas[i] = mJFormulas[i];
			}

			return descriptor;
		}

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			// Three single formulas, then the array as a list item; Deserialize reads them back in
			// this order.
			SerializableObjectUtilities.WriteItem(sectionWriter, mF0Formula, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mdFdXFormula, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mdJdXFormula, string.Empty);
			SerializableObjectUtilities.WriteList(sectionWriter, mJFormulas, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			mF0Formula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
			mdFdXFormula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
			mdJdXFormula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
			mJFormulas = SerializableObjectUtilities.ReadList<string[], string>(sectionReader.GetNext()) as string[];

			return true;
		}

		#endregion
	}

	/// <summary>
	/// A differential function: name, component count, reference component index, mX0Formula, the
	/// stiff-integration flag and one component wrapper per model component.
	/// </summary>
	public class SerializableDifferentialFunctionDescriptor : SerializableObject
	{
		#region Data

		private string mName;
		private int mNumComponents;
		private int mReferenceComponentIndex;
		private string mX0Formula;
		private bool mUseStiffIntegration;
		private SerializableDifferentialComponentDescriptor[] mComponentDescriptors;

		#endregion

		#region Methods

		public SerializableDifferentialFunctionDescriptor()
		{ }

		public SerializableDifferentialFunctionDescriptor(DocumentModelWrapper.DifferentialFunctionDescriptor descriptor)
		{
			mName = descriptor.Name;
			mNumComponents = descriptor.NumComponents;
			mReferenceComponentIndex = descriptor.ReferenceComponentIndex;
			mX0Formula = descriptor.X0Formula;
			mUseStiffIntegration = descriptor.UseStiffIntegration;
			// The component array length comes from the model's DifferentialComponentDescriptors,
			// and each component is wrapped through its own copying constructor.
			mComponentDescriptors = new SerializableDifferentialComponentDescriptor[descriptor.DifferentialComponentDescriptors.GetLength(0)];
			for (int i = 0; i < mComponentDescriptors.GetLength(0); i++)
			{
				mComponentDescriptors[i] = new SerializableDifferentialComponentDescriptor(descriptor.DifferentialComponentDescriptors[i]);
			}
		}

		public DocumentModelWrapper.DifferentialFunctionDescriptor GetFunctionDescriptor()
		{
			// The model is constructed from mName and mNumComponents; its
			// DifferentialComponentDescriptors array is then replaced by one sized from
			// mComponentDescriptors, not from mNumComponents.
			DocumentModelWrapper.DifferentialFunctionDescriptor descriptor = new DocumentModelWrapper.DifferentialFunctionDescriptor(mName, mNumComponents);
			descriptor.ReferenceComponentIndex = mReferenceComponentIndex;
			descriptor.X0Formula = mX0Formula;
			descriptor.UseStiffIntegration = mUseStiffIntegration;
			descriptor.DifferentialComponentDescriptors = new DocumentModelWrapper.DifferentialComponentDescriptor[mComponentDescriptors.GetLength(0)];
			for (int i = 0; i < descriptor.DifferentialComponentDescriptors.GetLength(0); i++)
			{
				// Each component wrapper builds its own new model component.
				descriptor.DifferentialComponentDescriptors[i] = mComponentDescriptors[i].GetComponentDescriptor();
			}

			return descriptor;
		}

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			// Five scalar items, then the component list; Deserialize reads the six items back in
			// this order.
			SerializableObjectUtilities.WriteItem(sectionWriter, mName, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mNumComponents, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mReferenceComponentIndex, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mX0Formula, string.Empty);
			SerializableObjectUtilities.WriteItem(sectionWriter, mUseStiffIntegration, string.Empty);
			SerializableObjectUtilities.WriteList(sectionWriter, mComponentDescriptors, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			mName = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetFirst());
			mNumComponents = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
			mReferenceComponentIndex = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
			mX0Formula = SerializableObjectUtilities.ReadItem<string>(sectionReader.GetNext());
			mUseStiffIntegration = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
			// The 'as' cast leaves mComponentDescriptors null if ReadList returns anything other
			// than a SerializableDifferentialComponentDescriptor[].
			mComponentDescriptors = SerializableObjectUtilities.ReadList<SerializableDifferentialComponentDescriptor[], SerializableDifferentialComponentDescriptor>(sectionReader.GetNext()) as SerializableDifferentialComponentDescriptor[];

			return true;
		}

		#endregion
	}

	/// <summary>
	/// Collection wrapper for differential function descriptors, built and stored the same way as
	/// the other two plural classes.
	/// </summary>
	public class SerializableDifferentialFunctionDescriptors : SerializableObject
	{
		#region Constructors

		public SerializableDifferentialFunctionDescriptors()
		{ }

		public SerializableDifferentialFunctionDescriptors(ObservableCollection<DocumentModelWrapper.DifferentialFunctionDescriptor> descriptors)
		{
			// One wrapper per descriptor, in collection order; each wrapper also wraps that
			// function's components.
			FunctionDescriptors = new SerializableDifferentialFunctionDescriptor[descriptors.Count];
			for (int i = 0; i < descriptors.Count; i++)
			{
				FunctionDescriptors[i] = new SerializableDifferentialFunctionDescriptor(descriptors[i]);
			}
		}

		#endregion

		#region Properties

		public SerializableDifferentialFunctionDescriptor[] FunctionDescriptors { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// This method implements the custom serialization logic.
		/// </summary>
		public override void Serialize(ISectionWriter sectionWriter)
		{
			// The whole array is written as one list item.
			SerializableObjectUtilities.WriteList(sectionWriter, FunctionDescriptors, string.Empty);
		}

		/// <summary>
		/// This method implements the custom deserialization logic.
		/// </summary>
		public override bool Deserialize(ISectionReader sectionReader)
		{
			// The 'as' cast leaves FunctionDescriptors null if ReadList returns anything other
			// than a SerializableDifferentialFunctionDescriptor[].
			FunctionDescriptors = SerializableObjectUtilities.ReadList<SerializableDifferentialFunctionDescriptor[], SerializableDifferentialFunctionDescriptor> (sectionReader.GetFirst()) as SerializableDifferentialFunctionDescriptor[];

			return true;
		}

		#endregion
	}

}
