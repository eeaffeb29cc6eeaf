/*
 * Produces a numeric series as strings, one value per call. The first call returns the starting
 * value, and each later call applies the chosen operator and step to the previous result. The
 * generator therefore keeps state between calls, and its values depend on call order. Static
 * helpers convert the four operator symbols to and from MathOperator.
 */
using System;
namespace GALRARIX.PlateMapModel
{
	public class AssignSeriesMathOperatorValueGenerator
	{
		/// <summary>
		/// Set in the constructor and cleared by the first call that returns a value, so only that
		/// call yields the starting value unchanged.
		/// </summary>
		private bool mIsFirstCall;
		/// <summary>
		/// Running result that each step builds on; it is set to the starting value by the first
		/// call.
		/// </summary>
		private double mLastCalculatedValue;
		private const string constInfinite = "Inf";
		private const string constInvalidOperator = "Invalid Operator";

		private double mStartingValue;
		private double mStepByValue;
		private MathOperator mStepByOperator;

		//---------------------ctor----------------------

		public AssignSeriesMathOperatorValueGenerator(double startingValue, double stepByValue, MathOperator stepByOperator)
		{
			mIsFirstCall = true;
			mStartingValue = startingValue;
			mStepByValue = stepByValue;
			mStepByOperator = stepByOperator;
		}

		//--------------------API------------------------

		public string GetNextDescriptorValue()
		{
			// With None the first-call branch is skipped, so the switch below throws even on the
			// first call; e.g. start 10, step 5, Add gives "10", "15", "20".
			if (mIsFirstCall && mStepByOperator != MathOperator.None)
			{
				return ResetCalledFirstAndSetStartingValue();
			}

			switch (mStepByOperator)
			{
				case MathOperator.Add:
					return Add();
				case MathOperator.Subtract:
					return Subtract();
				case MathOperator.Multiply:
					return Multiplication();
				case MathOperator.Divide:
					return Division();
				case MathOperator.None:
				default:
					throw new ArgumentException(constInvalidOperator);
			}
		}

		private string ResetCalledFirstAndSetStartingValue()
		{
			mIsFirstCall = false;
			// A zero divisor makes every entry of the series "Inf", including the first.
			if (mStepByOperator == MathOperator.Divide && mStepByValue == 0.0)
			{
				return constInfinite;
			}
			mLastCalculatedValue = mStartingValue;
			return mStartingValue.ToString();
		}
		private string Add()
		{
			mLastCalculatedValue += mStepByValue;
			return mLastCalculatedValue.ToString();
		}
		private string Subtract()
		{
			mLastCalculatedValue -= mStepByValue;
			return mLastCalculatedValue.ToString();
		}
		private string Division()
		{
			if (mStepByValue == 0.0)
			{
				return constInfinite;
			}
			mLastCalculatedValue /= mStepByValue;
			return mLastCalculatedValue.ToString();
		}
		private string Multiplication()
		{
			mLastCalculatedValue *= mStepByValue;
			return mLastCalculatedValue.ToString();
		}

		/// <summary>
		/// Accepts only the four single-character symbols; anything else, including null, throws,
		/// so None is never returned.
		/// </summary>
		public static MathOperator ConvertStringToMathOperators(string mathOperators)
		{
			switch (mathOperators)
			{
				case "+":
					return MathOperator.Add;
				case "-":
					return MathOperator.Subtract;
				case "*":
					return MathOperator.Multiply;
				case "/":
					return MathOperator.Divide;
				default:
					throw new ArgumentException(constInvalidOperator);
			}
		}
		/// <summary>
		/// Inverse of the method above; None has no symbol and throws.
		/// </summary>
		public static string ConvertMathOperatorsToString(MathOperator mathOperators)
		{
			switch (mathOperators)
			{
				case MathOperator.Add:
					return "+";
				case MathOperator.Subtract:
					return "-";
				case MathOperator.Multiply:
					return "*";
				case MathOperator.Divide:
					return "/";
				default:
					throw new ArgumentException(constInvalidOperator);
			}
		}
	}
}
