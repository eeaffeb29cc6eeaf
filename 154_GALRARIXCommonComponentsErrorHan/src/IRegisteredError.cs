namespace GALRARIX.CommonComponents.ErrorHandling
{
   /// <summary>
   /// This interface can hold a registered error as set to a ErrorHandling
   /// object and extends IComponentError. The error registration ID component
   /// adds formatting capabilities to the IComponentError.
   /// </summary>
   public interface IRegisteredError: IComponentError
   {
      /// <summary>
      /// This is the text provided when registering the error so that the preformatted error message
      /// can be provided to users of the error handling object.
      /// The text is text to be formatted using the argument list and the string format data type formatting.
      /// A typical error would be "PID: Error Number: eErrorID was not properly formed: eErrorParserID: noParserFound", for
      /// example.
      /// </summary>
      string ErrorText { get; }
   };
}
