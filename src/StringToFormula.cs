/*
 * Evaluates an arithmetic string by recursive descent, with one method per precedence level. Eval
 * strips spaces and calls ParseSum, which calls ParseProduct, which calls ParseUnary, which calls
 * ParsePrimary; ParsePrimary goes back into ParseSum for a parenthesised part. Every method shares
 * the text and the cursor m_pos, and Take moves that cursor one matched character at a time. Eval
 * throws FormatException when characters remain after the outer sum, so "2(3)" fails at the '('.
 */
using System;
using System.Globalization;

/// <summary>
/// Evaluates arithmetic text: numbers, + - * / ^, parentheses and unary minus.
/// </summary>
public class StringToFormula
{
    private string m_text;
    private int m_pos;

    public static double Eval(string expression)
    {
        StringToFormula parser = new StringToFormula();
        // Only spaces are removed, so a tab or any other unexpected character stops the parse and
        // leads to a FormatException.
        parser.m_text = expression.Replace(" ", string.Empty);
        double value = parser.ParseSum();
        if (parser.m_pos < parser.m_text.Length)
            throw new FormatException("Unexpected '" + parser.m_text[parser.m_pos] + "' in " + expression);
        return value;
    }

    private bool Take(char c)
    {
        if (m_pos < m_text.Length && m_text[m_pos] == c)
        {
            m_pos++;
            return true;
        }
        return false;
    }

    private double ParseSum()
    {
        double value = ParseProduct();
        // Looping instead of recursing makes operators of equal rank group from the left, so 8-3-2
        // becomes (8-3)-2 = 3.
        while (true)
        {
            if (Take('+')) value += ParseProduct();
            else if (Take('-')) value -= ParseProduct();
            else return value;
        }
    }

    private double ParseProduct()
    {
        double value = ParseUnary();
        while (true)
        {
            if (Take('*')) value *= ParseUnary();
            else if (Take('/')) value /= ParseUnary();
            else return value;
        }
    }

    private double ParseUnary()
    {
        if (Take('-')) return -ParseUnary();
        if (Take('+')) return ParseUnary();
        double value = ParsePrimary();
        // Power binds right to left and tighter than unary minus: -2^2 is -4, 2^3^2 is 512.
        if (Take('^')) value = Math.Pow(value, ParseUnary());
        return value;
    }

    private double ParsePrimary()
    {
        if (Take('('))
        {
            double value = ParseSum();
            if (!Take(')')) throw new FormatException("Missing ')' in " + m_text);
            return value;
        }
        int start = m_pos;
        while (m_pos < m_text.Length && (char.IsDigit(m_text[m_pos]) || m_text[m_pos] == '.')) m_pos++;
        if (start == m_pos) throw new FormatException("Number expected at " + start + " in " + m_text);
        return double.Parse(m_text.Substring(start, m_pos - start), CultureInfo.InvariantCulture);
    }
}
