/*
 * Covers the XElement extension helpers that read typed values. TryGetValue converts the element's
 * text: a value that parses is returned, empty text and the "#ERR" marker give NaN for double, and
 * text that cannot be converted or overflows raises ImportException. TryGetElement,
 * TryGetAttribute and TryGetElementValue raise ImportException for a missing child or attribute,
 * and with the flag set to false the element lookups return null or a default value instead. Tests
 * marked ExpectedException pass only when that exception type escapes the call.
 */
using System;
using System.Xml.Linq;
using GALRARIX.FileImport.Xml.Utilities;
using NUnit.Framework;
using Assert = NUnit.Framework.Assert;
using GALRARIX.Import.Interfaces;
using NUnit.Framework.Constraints;

namespace GALRARIX.FileImport.Xml.Test.Utilities
{
    [TestFixture]
    class ExtensionTests
    {
        #region Test Methods

        /// <summary>
        /// The text has valid number syntax but its exponent lies far beyond the double range, so
        /// this checks that an overflow comes out as ImportException.
        /// </summary>
        [Test]
        [ExpectedException(typeof(ImportException))]
        public void TryGetValue_10e999999_ExpectedImportExcaptionDueToOverflow()
        {
            // arrange
            var testElement = new XElement("Test", @"10e999999");

            // act, but its expected to go boom.
            testElement.TryGetValue<double>();
        }

        /// <summary>
        /// An element built with no content has no text at all; the result must still be NaN, and
        /// NUnit's equality treats two NaN values as equal, which the == operator would not.
        /// </summary>
        [Test]
        public void TryGetValueDouble_null_ExpectedImportReturnsNan()
        {
            // arrange
            var testElement = new XElement("Test");

            // act
            var d = testElement.TryGetValue<double>();

            // assert
            Assert.That(d, Is.EqualTo(Double.NaN));
        }

        [Test]
        public void TryGetValue_EmptyString_ExpectedImportReturnsNan()
        {
            // arrange
            var testElement = new XElement("Test", @"");

            // act
            var d = testElement.TryGetValue<double>();

            // assert
            Assert.That(d, Is.EqualTo(Double.NaN));
        }

        /// <summary>
        /// Non-numeric text that is not the "#ERR" marker must throw, so NaN comes back only for
        /// the empty and marker cases covered here.
        /// </summary>
        [Test]
        [ExpectedException(typeof(ImportException))]
        public void TryGetValue_EmptyString_ExpectedImportReturnsExceptionForAnyOtherString()
        {
            // arrange
            var testElement = new XElement("Test", @"Cheese");

            // act,but expect its to go boom
            testElement.TryGetValue<double>();
        }

        [Test]
        public void TryGetValue_PoundErr_ExpectDoubleNan()
        {
            // arrange
            var testElement = new XElement("Test", @"#ERR");

            // The marker gives NaN instead of an exception.
            var d  = testElement.TryGetValue<double>();

            Assert.AreEqual(Double.NaN, d);
        }

        [Test]
        public void TryGetElementValue_WithoutThrowingException_ForNonExistentElement_ReturnsNanForDefaultValueForDoubleType()
        {
            // arrange
            var testElement = new XElement("Test", @"#ERR");
            // False switches off the throw for the missing child; double then yields NaN rather
            // than default(double), which is 0.
            const bool dontThrow = false;

            // assert
            Assert.That(testElement.TryGetElementValue<double>("NonExistentElement", dontThrow),
                Is.EqualTo(Double.NaN));
        }

        [Test]
        public void
            TryGetElementValue_WithoutThrowingException_ForNonExistentElement_ReturnsDefaultValueOfType()
        {
            // arrange
            var testElement = new XElement("Test", @"#ERR");
            // For types other than double the fallback is default(T): null for string, zero for
            // the numeric types and the default DateTime.
            const bool dontThrow = false;

            // assert
            Assert.That(testElement.TryGetElementValue<String>("NonExistentElement", dontThrow), Is.EqualTo(null));
            Assert.That(testElement.TryGetElementValue<DateTime>("NonExistentElement", dontThrow), Is.EqualTo(default(DateTime)));
            Assert.That(testElement.TryGetElementValue<Int32>("NonExistentElement", dontThrow), Is.EqualTo((Int32)0));
            Assert.That(testElement.TryGetElementValue<Byte>("NonExistentElement", dontThrow), Is.EqualTo((Byte)0));
        }
        
        [Test]
        public void TryGetValueDouble_123_Expected123Double()
        {
            // arrange 
            var testElement = new XElement("Test", @"123");

            // act
            var d = testElement.TryGetValue<double>();

            // assert
            Assert.AreEqual((double)123, d);
        }

        [Test]
        public void TryGetValueInt_123_Expected123Int()
        {
            // arrange 
            var testElement = new XElement("Test", @"123");

            // act
            var d = testElement.TryGetValue<int>();

            // assert
            Assert.AreEqual(123, d);
        }

        // test that we expect a null child
        [Test]
        [ExpectedException(typeof(ImportException))]
        public void TryGetElement_WithNoChildElement_ExpectImportException()
        {
            // The element has no children, so the lookup of "testchild" cannot succeed and must
            // throw.
            var testElement = new XElement("test");
            //throws
            testElement.TryGetElement("testchild");
        }

        [Test]
        public void TryGetElement_WithThrowNoExceptionFlag_WithNoChildElement_DoesNotThrowException()
        {
            var testElement = new XElement("test");
            // Passing false as the second argument turns the missing child into a null result
            // instead of an exception.
            var elem = testElement.TryGetElement("testchild", false);
            Assert.That(elem,Is.Null);
        }

        [Test]
        [ExpectedException(typeof(ImportException))]
        public void TryGetAttribute_WithNoAttribute_ExpectImportException()
        {
            // This element has no attributes at all, so looking one up must throw.
            var testElement = new XElement("test");
            //throws
            testElement.TryGetAttribute("testchild");
        }
        #endregion
    }
}
