/*
 * Splits an SQL-like WHERE text into space-separated tokens and packs them into lines of at most
 * 72 characters. Tokenize yields each token as a start and length into the original string; a
 * quoted literal, including its spaces and doubled quotes, forms a single token. ToOptions
 * consumes that sequence and joins the tokens with single spaces, splitting only string literals
 * across lines. Both methods are iterators, so nothing runs and no exception is thrown until the
 * result of WhereToOptions is enumerated.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Extractors.Table
{
    internal sealed class WhereToken
    {
        internal string Where { get; }
        internal int Start { get; }
        internal int Length { get; }
        internal WhereTokenType TokenType { get; }

        private WhereToken(string where, int start, int length, WhereTokenType tokenType)
        {
            Where = where;
            Start = start;
            Length = length;
            TokenType = tokenType;
        }

        public override string ToString() => Where.Substring(Start, Length);

        /// <summary>
        /// Tokenizer state, passed by ref to the static local function, which cannot capture
        /// locals.
        /// </summary>
        private struct LocalVariables
        {
            public string where;
            public bool isStringLiteral;
            public int start;
        }

        private static IEnumerable<WhereToken> Tokenize(string where)
        {
            // The type is decided before the caller toggles isStringLiteral, so a closing quote
            // yields StringLiteral and a token ended by an opening quote yields Other or
            // InKeyword. IN matches case-insensitively and only as a whole two-letter token.
            static WhereTokenType ToTokenType(int length, ref LocalVariables l)
            {
                if (l.isStringLiteral)
                {
                    return WhereTokenType.StringLiteral;
                }
                if (2 == length &&
                    ('I' == l.where[l.start] || 'i' == l.where[l.start]) &&
                    ('N' == l.where[l.start + 1] || 'n' == l.where[l.start + 1])
                )
                {
                    return WhereTokenType.InKeyword;
                }

                return WhereTokenType.Other;
            }

            LocalVariables l;

            l.where = where;
            if (string.IsNullOrEmpty(l.where))
            {
                yield break;
            }
            l.isStringLiteral = false;

            int whereEnd = l.where.Length;

            // -1 means no token is open; otherwise start is the first character of the open token,
            // or its opening quote.
            l.start = -1;

            for (int index = 0; index < whereEnd; ++index)
            {
                var c = l.where[index];

                // A space ends an open plain token but is kept inside a literal, and consecutive
                // spaces yield no empty tokens. Only the space character separates tokens.
                if (' ' == c)
                {
                    if (!l.isStringLiteral && 0 <= l.start)
                    {
                        var length = index - l.start;

                        yield return new WhereToken(
                            l.where,
                            l.start,
                            length,
                            ToTokenType(length, ref l)
                        );
                        l.start = -1;
                    }
                }
                else if ('\'' == c)
                {
                    if (l.isStringLiteral)
                    {
                        // In 'it''s', the first quote of the doubled pair skips its partner, so
                        // the literal is yielded as one 7-character token that includes both outer
                        // quotes.
                        if ((whereEnd > index + 1 && '\'' == l.where[index + 1]))
                        {
                            // ignore an escaped, i.e. duplicated string literal delimiter ''

                            ++index;
                            continue;
                        }

                        var length = index - l.start + 1;

                        yield return new WhereToken(
                            l.where,
                            l.start,
                            length,
                            ToTokenType(length, ref l)
                        );
                    }
                    else if (0 <= l.start)
                    {
                        // A quote right after text ends that text as its own token: x='A' yields
                        // x= and then the literal 'A'.
                        var length = index - l.start;

                        yield return new WhereToken(
                            l.where,
                            l.start,
                            length,
                            ToTokenType(length, ref l)
                        );
                    }

                    // Closing a literal leaves no token open, while an opening quote becomes the
                    // start of the new token.
                    l.start = l.isStringLiteral ? -1 : index;
                    l.isStringLiteral = !l.isStringLiteral;
                }
                else if (0 > l.start)
                {
                    l.start = index;
                }
            }

            // A token still open at the end runs to the end of the text; an unterminated literal
            // is yielded as StringLiteral.
            if (0 <= l.start)
            {
                var length = l.where.Length - l.start;

                yield return new WhereToken(
                    l.where,
                    l.start,
                    length,
                    ToTokenType(length, ref l)
                );
            }
        }

        private static IEnumerable<string> ToOptions(IEnumerable<WhereToken> tokens)
        {
            const int rfcOptionMaxLength = 72;
            char[] line = new char[rfcOptionMaxLength];
            int linePos = 0;

            using (var enumerator = tokens.GetEnumerator())
            {
                WhereToken token = null;

                while (enumerator.MoveNext())
                {
                    token = enumerator.Current;

                    int tokenLength = token.Length;
                    var where = token.Where;
                    int lineLength = checked(linePos + tokenLength);
                    bool linePosAtBeginning = 0 == linePos;
                    // On an empty line the token may fill all 72 characters. Otherwise it must
                    // also fit a separating space, so linePos plus tokenLength must stay below 72:
                    // with 60 used, a token of 11 gives 71 and fits, while one of 12 gives 72 and
                    // starts a new line.
                    bool lineIsEmptyOrEmptyOrTokenFitsLineEnd = linePosAtBeginning ?
                        rfcOptionMaxLength >= lineLength :
                        rfcOptionMaxLength > lineLength;
                    int tokenPos = token.Start;
                    int tokenEnd = checked(token.Start + token.Length);

                    if (lineIsEmptyOrEmptyOrTokenFitsLineEnd)
                    {
                        if (!linePosAtBeginning)
                        {
                            // insert space

                            line[linePos++] = ' ';
                        }
                    }
                    else if (WhereTokenType.StringLiteral == token.TokenType)
                    {
                        // A literal too long for the current line flushes that line and is emitted
                        // in 72-character pieces; the remainder below 72 starts the next line. A
                        // 150-character literal gives two lines of 72 and leaves 6 characters in
                        // the buffer.
                        yield return new string(
                            line,
                            0,
                            linePos
                        );
                        linePos = 0;

                        while (rfcOptionMaxLength <= tokenEnd - tokenPos)
                        {
                            yield return where.Substring(tokenPos, rfcOptionMaxLength);

                            tokenPos += rfcOptionMaxLength;
                        }
                    }
                    else
                    {
                        // A plain token cannot be split, so one longer than 72 characters throws
                        // ArgumentException during enumeration.
                        if (rfcOptionMaxLength < tokenLength)
                        {
                            throw new ArgumentException($"token too long: '{token}'");
                        }

                        yield return new string(
                            line,
                            0,
                            linePos
                        );
                        linePos = 0;
                    }

                    int restLength = tokenEnd - tokenPos;

                    where.CopyTo(
                        tokenPos,
                        line,
                        linePos,
                        restLength
                    );
                    linePos += restLength;

                    // At 71 or 72 characters no space plus another token could fit anyway, so the
                    // line is flushed at once.
                    if (rfcOptionMaxLength == linePos || (rfcOptionMaxLength - 1) == linePos)
                    {
                        // use 71 in addition because SAP won't accept 72 chars 🤦‍. Why??
                        // Can't be tested, because string literals of 72 chars are returned as-is,
                        // so this is the case where the token is an ordinary one.

                        yield return new string(
                            line,
                            0,
                            linePos
                        );
                        linePos = 0;
                    }
                }
            }

            if (0 < linePos)
            {
                // final row

                yield return new string(
                    line,
                    0,
                    linePos
                );
            }
        }

        /// <summary>
        /// A null or empty where yields no lines.
        /// </summary>
        internal static IEnumerable<string> WhereToOptions(string where) => ToOptions(Tokenize(where));
    }
}
