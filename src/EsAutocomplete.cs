 /*
  * Pulls the word that ends at a cursor offset out of a text field and returns every entry of the
  * static AutoCompletes list that contains that word, ignoring case.
  */
 using System.Collections.Generic;
using System.Linq;

public class EsAutocomplete {

    public static List<string> CSharpBoolTokens = new List<string>();


    public static List<string> AutoCompletes = new List<string>();
    public static void RefreshStrings(bool includeCSharp) {
        
     }

     public static string ShowAutocompletes(string fieldString, string controlName) {
        return fieldString;
     }

    /// <summary>
    /// cursorIndex counts characters back from the end of fieldString, not from its start. The scan
    /// walks left from that character and stops at the first bracket, semicolon, '!', '*', '&amp;',
    /// comma or space. For "a &amp;&amp; foo" with cursorIndex 0 the word is "foo". If cursorIndex
    /// is at least the length, nothing is read and the result is empty.
    /// </summary>
    public static List<string> GetAutocompletes(string fieldString, int cursorIndex) {

        List<string> autocompletes = new List<string>();

        if (fieldString.Length == 0) {
            return autocompletes;
        }

        string inputString = string.Empty;

        for (int i = fieldString.Length - 1 - cursorIndex; i > -1; i--) {
            if (fieldString[i] == '(' || fieldString[i] == ')' || fieldString[i] == ';' || fieldString[i] == '!' || fieldString[i] == '*' || fieldString[i] == '&' || fieldString[i] == ',' || fieldString[i] == ' ') {
                break;
            }
            else {
                inputString = fieldString[i] + inputString;
            }
        }

        if (inputString.Trim().Length == 0) {
            return autocompletes;
        }

        // Matching is a substring test on lower-cased, trimmed text, so "oo" matches both "Foo"
        // and "Bool"; results keep the list's order.
        for (int i = 0; i < AutoCompletes.Count; i++) {
            if (AutoCompletes[i].ToLower().Contains(inputString.ToLower().Trim())) {
                autocompletes.Add(AutoCompletes[i]);
            }
        }

        if (autocompletes.Count == 1 && autocompletes[0] == inputString) {
            return autocompletes;
        }

        return autocompletes;
    }
}
