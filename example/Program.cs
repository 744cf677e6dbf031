/*
 * Joins the command-line arguments into one space-separated string and prints what several
 * CommonCS string extensions return for it, labelling each output line with the method's name.
 */
using System;
using CommonCS;

namespace Example
{
    // prints a few of CommonCS's results for the text given as arguments
    public static class Program
    {
        public static void Main(string[] args)
        {
            // No arguments give an empty string.
            string text = string.Join(" ", args);

            Console.WriteLine("Wrap(20):");
            Console.WriteLine(text.Wrap(20));
            Console.WriteLine("ReplaceHTMLChars: {0}", text.ReplaceHTMLChars());
            Console.WriteLine("RemoveAllTags: {0}", text.RemoveAllTags());
            Console.WriteLine("IsValidEmail: {0}", text.IsValidEmail());
            Console.WriteLine("IsValidURL: {0}", text.IsValidURL());
            // Counts the pieces SplitForWrap returns and prints that count as an ordinal, so three
            // pieces print "3rd".
            Console.WriteLine("Number1St2nd3rd: the last word is the {0}", text.SplitForWrap().Count.ToString().Number1St2nd3rd());
        }
    }
}
