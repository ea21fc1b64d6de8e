/*
 * Acts as the editor's semantic parser for a template document that mixes a template language with
 * a target language, passing work to two optional delegate parsers. TriggerActivated, PreParse and
 * PostParse forward each call to the template delegate first and then to the target delegate.
 * GetTokenOutliningAction first tries its own rules for a fixed set of token keys: runs of
 * consecutive directive lines, paired start and end tokens, and multi-line blocks. If none of them
 * applies, it hands the token to the delegate whose language tag matches.
 * SetOutliningNodeCollapsedText sets the text for the keys this class creates and defers every
 * other key to the delegates in the same order.
 */
using ActiproSoftware.SyntaxEditor;

namespace CodeSmith.Studio
{
    public class TemplateSemanticParser : SemanticDefaultParser
    {
        /// <summary>
        /// Receives every forwarded call first; it may be null, and each call site checks for that
        /// before using it.
        /// </summary>
        private ISemanticParserProxy templateLanguageSemanticParser = null;
        /// <summary>
        /// Receives forwarded calls after the template delegate; it may also be null, and for
        /// outlining it is consulted only while OutlineTargetLanguage is true.
        /// </summary>
        private ISemanticParserProxy targetLanguageSemanticParser = null;
        private bool outlineTargetLanguage = true;

        /// <summary>
        /// Either proxy may be null, which turns off forwarding to that side.
        /// </summary>
        public TemplateSemanticParser(ISemanticParserProxy templateLanguageSemanticParser, ISemanticParserProxy targetLanguageSemanticParser, bool outlineTargetLanguage)
        {
            this.templateLanguageSemanticParser = templateLanguageSemanticParser;
            this.targetLanguageSemanticParser = targetLanguageSemanticParser;
            this.outlineTargetLanguage = outlineTargetLanguage;
        }

        /// <summary>
        /// Gets or sets whether or not to outline the target language.
        /// </summary>
        public bool OutlineTargetLanguage
        {
            get { return outlineTargetLanguage; }
            // GetTokenOutliningAction reads this flag on every call, so a change applies to the
            // next token it checks; trigger and parse forwarding ignore it.
            set { outlineTargetLanguage = value; }
        }

        /// <summary>
        /// Gets the type of automatic outlining support that this parser provides.
        /// </summary>
        /// <value>The type of automatic outlining support that this parser provides.</value>
        public override AutomaticOutliningSupportType AutomaticOutliningSupportType
        {
            // This value is fixed and does not depend on what either delegate parser supports.
            get { return AutomaticOutliningSupportType.None; }
        }

        /// <summary>
        /// The TriggerActivated method is called immediately after a trigger has been activated, 
        /// allowing the parser to process completed markup tags that might be used for outlining or other purposes.
        /// </summary>
        /// <param name="document">The document being parsed.</param>
        /// <param name="trigger">The trigger that has been activated.</param>
        /// <param name="rootLanguage">The root language.</param>
        public override void TriggerActivated(Document document, Trigger trigger, SyntaxLanguage rootLanguage)
        {
            // The template delegate runs before the target delegate; PreParse and PostParse keep
            // the same order.
            if (templateLanguageSemanticParser != null)
                templateLanguageSemanticParser.TriggerActivatedProxy(document, trigger, rootLanguage);
            
            if (targetLanguageSemanticParser != null)
                targetLanguageSemanticParser.TriggerActivatedProxy(document, trigger, rootLanguage);
        }

        /// <summary>
        /// The PreParse method is called immediately prior to performing a lexical parse
        /// of the given document.
        /// </summary>
        /// <param name="document">The document being parsed.</param>
        /// <param name="modification">A DocumentModification that describes the modification of the document.</param>
        /// <param name="rootLanguage">The root language.</param>
        public override void PreParse(Document document, DocumentModification modification, SyntaxLanguage rootLanguage)
        {
            // Both delegates see the same document, modification and root language, in the same
            // order as TriggerActivated.
            if (templateLanguageSemanticParser != null)
                templateLanguageSemanticParser.PreParseProxy(document, modification, rootLanguage);

            if (targetLanguageSemanticParser != null)
                targetLanguageSemanticParser.PreParseProxy(document, modification, rootLanguage);
        }

        /// <summary>
        /// Returns true when a line's first non-whitespace token has the same key the first branch
        /// of GetTokenOutliningAction tests for, or when that token is in the lexical state named
        /// by the second key below.
        /// </summary>
        private bool IsDirectiveLine(Document document, int lineIndex)
        {
            int currentOffset = document.Lines[lineIndex].StartOffset;
            TextStream currentTextStream = document.GetTextStream(currentOffset);

            //find first non-whitespace token in line.
            while (currentTextStream.CurrentToken.IsWhitespace)
                currentTextStream.GoToNextToken();

            // The first literal is identical to the one compared at the start of
            // GetTokenOutliningAction, so that token always counts as a directive line; the second
            // check also catches lines whose first token is in that lexical state.
            if (currentTextStream.CurrentToken.Key == StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\t.;(.\u000E51?4") || currentTextStream.CurrentToken.LexicalState.Key == StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\t.;.?"))
                return true;

            return false;
        }

        /// <summary>
        /// The GetTokenOutliningAction method is used to determine an outlining action for a given token.
        /// </summary>
        /// <param name="tokenStream">The synchronized token stream to use.</param>
        /// <param name="outliningKey">Outlining key of token.</param>
        /// <param name="tokenAction">Outlining action of token.</param>
        public override void GetTokenOutliningAction(TokenStream tokenStream, ref string outliningKey, ref OutliningNodeAction tokenAction)
        {
            // Saved so that every scanning branch and each delegation can put the stream back
            // where the caller had it.
            int startingPosition = tokenStream.Position;

            // Get one token in advance, don't advance the token stream here since tokens can also
            // be read in reverse by the outlining manager depending on whether it is determining
            // outlining based on an expanded or compressed state token
            Token token = tokenStream.Peek();

            string tokenKey = token.Key;
            // This token can open a node only if its line is the first of a run of two or more
            // consecutive directive lines; the scans below measure that run.
            if (tokenKey == StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\t.;(.\u000E51?4"))
            {
                int currentPosition, startLineIndex, lineIndex, endLineIndex;

                // Set the default values
                startLineIndex = 0;
                currentPosition = 0;
                endLineIndex = 0;

                // Despite its name, this holds the token's zero-based line index rather than a
                // stream position.
                currentPosition = tokenStream.Document.OffsetToPosition(token.StartOffset).Line;
                // On the first line there is nothing above to scan, so the run starts here.
                if (currentPosition == 0)
                {
                    startLineIndex = 0;
                }
                else
                {
                    endLineIndex = currentPosition - 1;
                    // Walks upward from the line above the token until a non-directive line or the
                    // top of the document; the run then starts on the line after the one where the
                    // walk stopped.
                    for (; endLineIndex >= 0; endLineIndex--)
                    {
                        if (!IsDirectiveLine(tokenStream.Document, endLineIndex))
                            break;
                    }
                    startLineIndex = endLineIndex + 1;
                }
                // Walks downward from the line below; because it starts one past the token's line,
                // endLineIndex always ends up at least equal to currentPosition.
                lineIndex = currentPosition + 1;
                for (; lineIndex <= tokenStream.Document.Lines.Count - 1; lineIndex++)
                {
                    if (!IsDirectiveLine(tokenStream.Document, lineIndex))
                        break;
                }
                endLineIndex = lineIndex - 1;

                if (((endLineIndex - startLineIndex) > 0) && (startLineIndex == currentPosition))
                {
                    // The same key is set for the matching EndNode in the next branch and is
                    // recognised in SetOutliningNodeCollapsedText, which lets the two ends pair
                    // up.
                    outliningKey = StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\u001D(5/*");
                    tokenAction = OutliningNodeAction.StartNode;
                }
            }
            else if (tokenKey == StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\u001F4>\u000E51?4"))
            {
                // Repeats the same run measurement, but for the token that may close a directive
                // run.
                int currentPosition;
                int startLineIndex;
                int lineIndex;
                int endLineIndex;

                // Set the default values
                startLineIndex = 0;
                currentPosition = 0;
                endLineIndex = 0;

                currentPosition = tokenStream.Document.OffsetToPosition(token.StartOffset).Line;
                if (currentPosition == 0)
                {
                    startLineIndex = 0;
                }
                else
                {
                    endLineIndex = currentPosition - 1;
                    for (; endLineIndex >= 0; endLineIndex--)
                    {
                        if (!IsDirectiveLine(tokenStream.Document, endLineIndex))
                            break;
                    }
                    startLineIndex = endLineIndex + 1;
                }
                lineIndex = currentPosition + 1;
                for (; lineIndex <= tokenStream.Document.Lines.Count - 1; lineIndex++)
                {
                    if (!IsDirectiveLine(tokenStream.Document, lineIndex))
                        break;
                }
                endLineIndex = lineIndex - 1;

                if (((endLineIndex - startLineIndex) > 0) && (endLineIndex <= currentPosition))
                {
                    outliningKey = StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\u001D(5/*");
                    tokenAction = OutliningNodeAction.EndNode;
                }
            }
            else if (tokenKey == StringDecoder.a("\u000E?7*6;.?\u0019577?4.\t.;(.\u000E51?4"))
            {
                // Paired tokens always open or close a node with a shared key, however many lines
                // they span.
                outliningKey = StringDecoder.a("\u000E?7*6;.?\u0019577?4.");
                tokenAction = OutliningNodeAction.StartNode;
            }
            else if (tokenKey == StringDecoder.a("\u000E?7*6;.?\u0019577?4.\u001F4>\u000E51?4"))
            {
                outliningKey = StringDecoder.a("\u000E?7*6;.?\u0019577?4.");
                tokenAction = OutliningNodeAction.EndNode;
            }
            else if (tokenKey == StringDecoder.a("\u000E?7*6;.?\t9(3*.\t.;(.\u000E;=\t.;(.\u000E51?4"))
            {
                outliningKey = StringDecoder.a("\u000E?7*6;.?\t9(3*.");
                tokenAction = OutliningNodeAction.StartNode;
            }
            else if (tokenKey == StringDecoder.a("\u000E?7*6;.?\t9(3*.\u001F4>\u000E;=\u001F4>\u000E51?4"))
            {
                outliningKey = StringDecoder.a("\u000E?7*6;.?\t9(3*.");
                tokenAction = OutliningNodeAction.EndNode;
            }
            else if (tokenKey == StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\t.;(.\u000E51?4"))
            {
                // Only interested in start tags for now
                int startOffset = tokenStream.Peek().StartOffset;
                int endOffset = 0;

                // Move forward until an close tag is found
                tokenStream.Position = startingPosition + 1;
                // Reads forward until the peeked token is in the given lexical state or the stream
                // runs out, to find where this block ends.
                while (!tokenStream.IsPastEnd && tokenStream.Peek().LexicalState.Key != StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\t.;.?"))
                {
                    tokenStream.Read();
                }
                // The block's end offset is taken from the token the scan stopped on.
                endOffset = tokenStream.Peek().EndOffset;

                // Restore position
                tokenStream.Position = startingPosition;

                // Check for multi-lined nodes
                if (tokenStream.Document.OffsetToPosition(startOffset).Line != tokenStream.Document.OffsetToPosition(endOffset).Line)
                {
                    outliningKey = StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591");
                    tokenAction = OutliningNodeAction.StartNode;
                }
                else
                {
                    // A block that opens and closes on one line gets no node, and the delegates
                    // may still handle the token further down.
                    outliningKey = null;
                    tokenAction = OutliningNodeAction.None;
                }
            }
            else if (tokenKey == StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\u001F4>\u000E51?4"))
            {
                // Only interested in close tags
                int startOffset = 0;
                int endOffset = tokenStream.Peek().EndOffset;

                // Move backwards until an open tag is found
                tokenStream.Position = startingPosition - 1;
                // Walks backward until a token in the given lexical state is peeked, but never
                // moves below position 1.
                while (tokenStream.Position > 1 && tokenStream.Peek().LexicalState.Key != StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\t.;.?"))
                {
                    tokenStream.ReadReverse();
                }
                // The start offset comes from the token where the backward walk stopped, so the
                // line comparison below measures the whole block.
                startOffset = tokenStream.Peek().StartOffset;

                // Restore position
                tokenStream.Position = startingPosition;

                // Check for multi-lined nodes
                if (tokenStream.Document.OffsetToPosition(startOffset).Line != tokenStream.Document.OffsetToPosition(endOffset).Line)
                {
                    outliningKey = StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591");
                    tokenAction = OutliningNodeAction.EndNode;
                }
                else
                {
                    outliningKey = null;
                    tokenAction = OutliningNodeAction.None;
                }
            }
            else
            {
                // Here tokenAction is the value the caller passed in, since no branch above set
                // it. These checks can only cancel an action that is already there, never create
                // one.
                if (tokenAction != OutliningNodeAction.None)
                {
                    tokenStream.Position = startingPosition;
                    // For a start hint, the token just before this one decides the outcome; at
                    // position 0 there is no earlier token, and the action is kept.
                    if (token.HasFlag(LexicalParseFlags.StartHint))
                    {
                        if (tokenStream.Position > 0)
                        {
                            Token tmpToken = tokenStream.ReadReverse();

                            // If the previous token is in any of these three lexical states, the
                            // incoming action is cleared along with its key.
                            if (tmpToken.LexicalState.Key == StringDecoder.a("\u000E?7*6;.?\u001F\"*(?))354\t.;.?"))
                            {
                                outliningKey = null;
                                tokenAction = OutliningNodeAction.None;
                            }
                            else if (tmpToken.LexicalState.Key == StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\t.;.?"))
                            {
                                outliningKey = null;
                                tokenAction = OutliningNodeAction.None;
                            }
                            else if (tmpToken.LexicalState.Key == StringDecoder.a("\u000E?7*6;.?\t9(3*.\t.;(.\u000E;=\t.;.?"))
                            {
                                outliningKey = null;
                                tokenAction = OutliningNodeAction.None;
                            }
                        }
                    }
                    else if (token.HasFlag(LexicalParseFlags.EndHint))
                    {
                        // For an end hint, the current token is consumed so that Peek returns the
                        // token after it, and the same kind of state check is made on that token.
                        tokenStream.Read();

                        if (!tokenStream.IsPastEnd)
                        {
                            Token tmpToken = tokenStream.Peek();

                            if (tmpToken.LexicalState.Key == StringDecoder.a("\u000E?7*6;.?\u001F\"*(?))354\t.;.?"))
                            {
                                outliningKey = null;
                                tokenAction = OutliningNodeAction.None;
                            }
                            else if (tmpToken.LexicalState.Key == StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\t.;.?"))
                            {
                                outliningKey = null;
                                tokenAction = OutliningNodeAction.None;
                            }
                            else if (tmpToken.LexicalState.Key == StringDecoder.a("\u000E?7*6;.?\t9(3*.\u001F4>\u000E;=\t.;.?"))
                            {
                                outliningKey = null;
                                tokenAction = OutliningNodeAction.None;
                            }
                        }
                    }
                }
            }

            // Outline template language stuff
            if (tokenAction == OutliningNodeAction.None && templateLanguageSemanticParser != null && (token.Language.Tag != null && token.Language.Tag.ToString() == StringDecoder.a("\u000E?7*6;.?\u0016;4=/;=?")))
            {
                // The template delegate gets the token only when this class set no action and the
                // token's language tag matches; the position is reset first because the scans
                // above may have moved the stream.
                tokenStream.Position = startingPosition;
                templateLanguageSemanticParser.GetTokenOutliningActionProxy(tokenStream, ref outliningKey, ref tokenAction);
            }

            // Outline target language stuff
            if (tokenAction == OutliningNodeAction.None && targetLanguageSemanticParser != null && (OutlineTargetLanguage && (token.Language.Tag != null && token.Language.Tag.ToString() == StringDecoder.a("\u000E;(=?.\u0016;4=/;=?"))))
            {
                // The target delegate is tried only if the action is still None after the template
                // delegate, OutlineTargetLanguage is true and the token's language tag matches the
                // second tag.
                tokenStream.Position = startingPosition;
                targetLanguageSemanticParser.GetTokenOutliningActionProxy(tokenStream, ref outliningKey, ref tokenAction);
            }
        }

        /// <summary>
        /// The PostParse method is called immediately after a lexical parse of the document completes.
        /// </summary>
        /// <param name="document">The document being parsed.</param>
        /// <param name="modification">A DocumentModification that describes the modification of the document.</param>
        /// <param name="rootLanguage">The root language.</param>
        public override void PostParse(Document document, DocumentModification modification, SyntaxLanguage rootLanguage)
        {
            if (templateLanguageSemanticParser != null)
                templateLanguageSemanticParser.PostParseProxy(document, modification, rootLanguage);

            if (targetLanguageSemanticParser != null)
                targetLanguageSemanticParser.PostParseProxy(document, modification, rootLanguage);
        }

        public override void SetOutliningNodeCollapsedText(OutliningNode node)
        {
            // These four keys are the ones GetTokenOutliningAction assigns itself; each gets a
            // fixed ellipsis.
            string parseDataKey = node.ParseData.Key;
            if (parseDataKey == StringDecoder.a("\u000E?7*6;.?\u0019577?4."))
                node.CollapsedText = "...";
            else if (parseDataKey == StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\u001D(5/*"))
                node.CollapsedText = "...";
            else if (parseDataKey == StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591"))
                node.CollapsedText = "...";
            else if (parseDataKey == StringDecoder.a("\u000E?7*6;.?\t9(3*."))
                node.CollapsedText = "...";

            // For any other key, the template delegate is asked first, and the target delegate
            // only if the text is still null or empty; text the node already has stops both
            // delegates from being called.
            if (node.CollapsedText == null || node.CollapsedText == string.Empty)
                if (templateLanguageSemanticParser != null)
                    templateLanguageSemanticParser.SetOutliningNodeCollapsedTextProxy(node);

            if (node.CollapsedText == null || node.CollapsedText == string.Empty)
                if (targetLanguageSemanticParser != null)
                    targetLanguageSemanticParser.SetOutliningNodeCollapsedTextProxy(node);
        }
    }
}
