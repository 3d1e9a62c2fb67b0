/*
 * Identifies an indirect object by its object and generation numbers as an immutable value, with
 * matching equality and hash so it can key a dictionary.
 */
using System;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// Object number and generation number of an indirect object; equal ids compare equal.
    /// </summary>
    public struct PdfObjectID : IEquatable<PdfObjectID>
    {
        public PdfObjectID(int objectNumber, int generationNumber)
        {
            ObjectNumber = objectNumber;
            GenerationNumber = generationNumber;
        }

        public int ObjectNumber { get; }

        public int GenerationNumber { get; }

        public bool Equals(PdfObjectID other)
        {
            return ObjectNumber == other.ObjectNumber && GenerationNumber == other.GenerationNumber;
        }

        public override bool Equals(object obj)
        {
            return obj is PdfObjectID && Equals((PdfObjectID)obj);
        }

        public override int GetHashCode()
        {
            // Shifting the generation into the high byte keeps ids apart that share an object
            // number: 5 0 hashes to 5, 5 1 to 16777221.
            return ObjectNumber ^ (GenerationNumber << 24);
        }

        public override string ToString()
        {
            // Gives both numbers with one space between them, such as "12 0".
            return ObjectNumber + " " + GenerationNumber;
        }
    }
}
