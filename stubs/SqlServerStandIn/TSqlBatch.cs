// Stand-in for SQL Server's T-SQL dialect (part of the SQL Server stand-in, see StandInFactory.cs):
// splits a batch into BEGIN TRANSACTION / COMMIT TRANSACTION, IF (condition) BEGIN … END and the
// statements, and rewrites the T-SQL that PostgreSQL does not take: GETDATE(), DATEDIFF(S, …),
// [names], CONVERT(varchar, x, 111 or 108) and + joining strings. Unquoted names are left for
// PostgreSQL to fold, as SQL Server matches them without regard to case.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Parsing and rewriting of a T-SQL batch
    /// </summary>
    internal static class TSqlBatch
    {
        /// <summary>
        /// A word, a 'literal', a [name] (Text without the brackets), a symbol or white space
        /// </summary>
        internal sealed class Token
        {
            public readonly char Kind;
            public readonly string Text;

            public Token(char kind, string text)
            {
                Kind = kind;
                Text = text;
            }

            public bool Is(string word)
            {
                return Kind == WORD && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
            }

            public bool IsSymbol(string symbol)
            {
                return Kind == SYMBOL && Text == symbol;
            }
        }

        internal enum NodeKind { Statement, If, BeginTransaction, CommitTransaction }

        /// <summary>
        /// A statement (Tokens), an IF (condition in Tokens, Body run when it holds) or a
        /// transaction mark
        /// </summary>
        internal sealed class Node
        {
            public NodeKind Kind;
            public List<Token> Tokens = new List<Token>();
            public List<Node> Body = new List<Node>();
        }

        public const char WORD = 'w';
        public const char LITERAL = 'l';
        public const char NAME = 'n';
        public const char SYMBOL = 's';
        public const char SPACE = ' ';

        /// <summary>Words that begin a statement or a part of the batch</summary>
        private static readonly string[] BATCH_WORDS = { "SELECT", "INSERT", "UPDATE", "DELETE", "IF", "BEGIN", "END", "COMMIT" };

        public static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Token(SPACE, " "));
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < sql.Length && (sql[i] != '\'' || (i + 1 < sql.Length && sql[i + 1] == '\'')))
                    {
                        i += sql[i] == '\'' ? 2 : 1;
                    }
                    i++;
                    tokens.Add(new Token(LITERAL, sql.Substring(start, Math.Min(i, sql.Length) - start)));
                }
                else if (c == '[')
                {
                    int end = sql.IndexOf(']', i);
                    i = end + 1;
                    tokens.Add(new Token(NAME, sql.Substring(start + 1, end - start - 1)));
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#')) i++;
                    tokens.Add(new Token(WORD, sql.Substring(start, i - start)));
                }
                else
                {
                    i++;
                    if (i < sql.Length && ((c == '<' && sql[i] == '>') || ((c == '<' || c == '>' || c == '!') && sql[i] == '=')))
                    {
                        i++;
                    }
                    tokens.Add(new Token(SYMBOL, sql.Substring(start, i - start)));
                }
            }
            return tokens;
        }

        /// <summary>
        /// Splits a batch into its parts
        /// </summary>
        public static List<Node> Parse(string sql)
        {
            List<Token> tokens = Tokenize(sql);
            int i = 0;
            return ParseBlock(tokens, ref i);
        }

        private static List<Node> ParseBlock(List<Token> tokens, ref int i)
        {
            List<Node> nodes = new List<Node>();
            while (true)
            {
                while (i < tokens.Count && (tokens[i].Kind == SPACE || tokens[i].IsSymbol(";"))) i++;
                if (i >= tokens.Count)
                {
                    return nodes;
                }
                Token token = tokens[i];
                if (token.Is("END"))
                {
                    i++;
                    return nodes;
                }
                Node node = new Node();
                if (token.Is("BEGIN") || token.Is("COMMIT"))
                {
                    i = Next(tokens, i);
                    if (!tokens[i].Is("TRANSACTION") && !tokens[i].Is("TRAN"))
                    {
                        throw new NotSupportedException("BEGIN or COMMIT without TRANSACTION");
                    }
                    i++;
                    node.Kind = token.Is("BEGIN") ? NodeKind.BeginTransaction : NodeKind.CommitTransaction;
                }
                else if (token.Is("IF"))
                {
                    node.Kind = NodeKind.If;
                    node.Tokens = Until(tokens, ref i, i + 1);
                    if (i >= tokens.Count || !tokens[i].Is("BEGIN"))
                    {
                        throw new NotSupportedException("IF without BEGIN … END");
                    }
                    i++;
                    node.Body = ParseBlock(tokens, ref i);
                }
                else
                {
                    node.Kind = NodeKind.Statement;
                    node.Tokens = Until(tokens, ref i, i + 1);
                    node.Tokens.Insert(0, token);
                }
                nodes.Add(node);
            }
        }

        /// <summary>
        /// The tokens from start up to the next ';' or batch word outside parentheses; i is left
        /// there
        /// </summary>
        private static List<Token> Until(List<Token> tokens, ref int i, int start)
        {
            int depth = 0;
            i = start;
            for (; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (token.IsSymbol("(")) depth++;
                else if (token.IsSymbol(")")) depth--;
                else if (depth == 0 && (token.IsSymbol(";") || (token.Kind == WORD && Array.IndexOf(BATCH_WORDS, token.Text.ToUpperInvariant()) >= 0)))
                {
                    break;
                }
            }
            List<Token> part = tokens.GetRange(start, i - start);
            while (part.Count > 0 && part[part.Count - 1].Kind == SPACE) part.RemoveAt(part.Count - 1);
            return part;
        }

        /// <summary>
        /// The index of the next token that is not white space
        /// </summary>
        private static int Next(List<Token> tokens, int i)
        {
            i++;
            while (i < tokens.Count && tokens[i].Kind == SPACE) i++;
            return i;
        }

        /// <summary>
        /// The index of the parenthesis that closes the one at open
        /// </summary>
        private static int Close(List<Token> tokens, int open)
        {
            int depth = 0;
            for (int i = open; i < tokens.Count; i++)
            {
                if (tokens[i].IsSymbol("(")) depth++;
                else if (tokens[i].IsSymbol(")") && --depth == 0) return i;
            }
            throw new NotSupportedException("Unbalanced parentheses");
        }

        /// <summary>
        /// The arguments between the parentheses at open and close, split at their commas
        /// </summary>
        private static List<List<Token>> Arguments(List<Token> tokens, int open, int close)
        {
            List<List<Token>> arguments = new List<List<Token>>();
            List<Token> argument = new List<Token>();
            int depth = 0;
            for (int i = open + 1; i < close; i++)
            {
                if (tokens[i].IsSymbol("(")) depth++;
                else if (tokens[i].IsSymbol(")")) depth--;
                if (depth == 0 && tokens[i].IsSymbol(","))
                {
                    arguments.Add(argument);
                    argument = new List<Token>();
                }
                else if (tokens[i].Kind != SPACE || argument.Count > 0)
                {
                    argument.Add(tokens[i]);
                }
            }
            arguments.Add(argument);
            return arguments;
        }

        /// <summary>
        /// The PostgreSQL text of T-SQL tokens
        /// </summary>
        public static string Rewrite(List<Token> tokens)
        {
            StringBuilder sql = new StringBuilder();
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                int open = Next(tokens, i);
                bool call = token.Kind == WORD && open < tokens.Count && tokens[open].IsSymbol("(");
                if (call && token.Is("GETDATE"))
                {
                    sql.Append("LOCALTIMESTAMP");
                    i = Close(tokens, open);
                }
                else if (call && token.Is("DATEDIFF"))
                {
                    int close = Close(tokens, open);
                    List<List<Token>> arguments = Arguments(tokens, open, close);
                    if (!arguments[0][0].Is("S"))
                    {
                        throw new NotSupportedException("DATEDIFF in " + arguments[0][0].Text);
                    }
                    // The second boundaries crossed from the first date to the second
                    sql.Append("(EXTRACT(EPOCH FROM date_trunc('second', CAST(" + Rewrite(arguments[2])
                        + " AS timestamp)) - date_trunc('second', CAST(" + Rewrite(arguments[1]) + " AS timestamp))))");
                    i = close;
                }
                else if (call && token.Is("CONVERT"))
                {
                    int close = Close(tokens, open);
                    List<List<Token>> arguments = Arguments(tokens, open, close);
                    string style = arguments.Count == 3 ? Rewrite(arguments[2]).Trim() : "";
                    if (!arguments[0][0].Is("varchar") || (style != "111" && style != "108"))
                    {
                        throw new NotSupportedException("CONVERT to " + arguments[0][0].Text + " in style " + style);
                    }
                    // 111: yyyy/mm/dd, 108: hh:mi:ss
                    sql.Append("to_char(" + Rewrite(arguments[1]) + (style == "111" ? ", 'YYYY/MM/DD')" : ", 'HH24:MI:SS')"));
                    i = close;
                }
                else if (token.IsSymbol("+"))
                {
                    // The statements use + only to join strings.
                    sql.Append("||");
                }
                else
                {
                    sql.Append(token.Text);
                }
            }
            return sql.ToString();
        }

        /// <summary>
        /// The index of FOR XML AUTO, ELEMENTS in a statement, or -1 without FOR XML
        /// </summary>
        public static int FindForXml(List<Token> tokens)
        {
            int depth = 0;
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].IsSymbol("(")) depth++;
                else if (tokens[i].IsSymbol(")")) depth--;
                else if (depth == 0 && tokens[i].Is("FOR") && Next(tokens, i) < tokens.Count && tokens[Next(tokens, i)].Is("XML"))
                {
                    int mode = Next(tokens, Next(tokens, i));
                    int comma = Next(tokens, mode);
                    if (!tokens[mode].Is("AUTO") || comma >= tokens.Count || !tokens[comma].IsSymbol(",") || !tokens[Next(tokens, comma)].Is("ELEMENTS"))
                    {
                        throw new NotSupportedException("Only FOR XML AUTO, ELEMENTS");
                    }
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The names of a SELECT's columns (the alias after AS, else the column's name) and of
        /// its table (the name after FROM)
        /// </summary>
        public static List<string> SelectNames(List<Token> tokens, out string table)
        {
            List<string> names = new List<string>();
            string name = null;
            int depth = 0;
            for (int i = 1; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (token.IsSymbol("(")) depth++;
                else if (token.IsSymbol(")")) depth--;
                else if (depth > 0 || token.Kind == SPACE) continue;
                else if (token.IsSymbol(",") || token.Is("FROM"))
                {
                    names.Add(name);
                    name = null;
                    if (token.Is("FROM"))
                    {
                        table = tokens[Next(tokens, i)].Text;
                        return names;
                    }
                }
                else if ((token.Kind == WORD || token.Kind == NAME) && !token.Is("AS"))
                {
                    // The last name of an item: the alias, or the column after its table's name
                    name = token.Text;
                }
            }
            throw new NotSupportedException("SELECT without FROM");
        }
    }
}
