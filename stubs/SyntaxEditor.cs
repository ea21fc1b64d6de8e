// Stand-in for ActiproSoftware.SyntaxEditor, the editor control that TemplateSemanticParser plugs
// into; the version these files use is not served. It does the host's part plainly: a Document
// lexes its text with its language's lexical states, then runs the language's semantic parser over
// the tokens to find its outlining nodes; the SyntaxEditor control shows the document's text.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    public enum AutomaticOutliningSupportType { None }

    public enum OutliningNodeAction { None, StartNode, EndNode }

    public enum LexicalParseFlags { None, StartHint, EndHint }

    public class Trigger { }

    public class DocumentModification { }

    public interface ISemanticParserProxy
    {
        void TriggerActivatedProxy(Document document, Trigger trigger, SyntaxLanguage rootLanguage);
        void PreParseProxy(Document document, DocumentModification modification, SyntaxLanguage rootLanguage);
        void GetTokenOutliningActionProxy(TokenStream tokenStream, ref string outliningKey, ref OutliningNodeAction tokenAction);
        void PostParseProxy(Document document, DocumentModification modification, SyntaxLanguage rootLanguage);
        void SetOutliningNodeCollapsedTextProxy(OutliningNode node);
    }

    /// <summary>
    /// A semantic parser that does nothing; a language's parser overrides what it needs. As a proxy
    /// it forwards each call to its own method.
    /// </summary>
    public class SemanticDefaultParser : ISemanticParserProxy
    {
        public virtual AutomaticOutliningSupportType AutomaticOutliningSupportType { get { return AutomaticOutliningSupportType.None; } }
        public virtual void TriggerActivated(Document document, Trigger trigger, SyntaxLanguage rootLanguage) { }
        public virtual void PreParse(Document document, DocumentModification modification, SyntaxLanguage rootLanguage) { }
        public virtual void GetTokenOutliningAction(TokenStream tokenStream, ref string outliningKey, ref OutliningNodeAction tokenAction) { }
        public virtual void PostParse(Document document, DocumentModification modification, SyntaxLanguage rootLanguage) { }
        public virtual void SetOutliningNodeCollapsedText(OutliningNode node) { }

        public void TriggerActivatedProxy(Document document, Trigger trigger, SyntaxLanguage rootLanguage) { TriggerActivated(document, trigger, rootLanguage); }
        public void PreParseProxy(Document document, DocumentModification modification, SyntaxLanguage rootLanguage) { PreParse(document, modification, rootLanguage); }
        public void GetTokenOutliningActionProxy(TokenStream tokenStream, ref string outliningKey, ref OutliningNodeAction tokenAction) { GetTokenOutliningAction(tokenStream, ref outliningKey, ref tokenAction); }
        public void PostParseProxy(Document document, DocumentModification modification, SyntaxLanguage rootLanguage) { PostParse(document, modification, rootLanguage); }
        public void SetOutliningNodeCollapsedTextProxy(OutliningNode node) { SetOutliningNodeCollapsedText(node); }
    }

    public class SyntaxLanguage
    {
        public SyntaxLanguage(object tag)
        {
            Tag = tag;
            SemanticParser = new SemanticDefaultParser();
        }

        public object Tag { get; private set; }
        public SemanticDefaultParser SemanticParser { get; set; }
        public LexicalState DefaultState { get; set; }
    }

    /// <summary>
    /// A state of the lexer, whose tokens belong to its language. At each offset its patterns are
    /// tried in order; a match makes a token with the pattern's key and state and moves the lexer
    /// to the pattern's next state. Other text makes tokens of the state's own key: a run of white
    /// space, a run of word characters, or a single character.
    /// </summary>
    public class LexicalState
    {
        private static readonly Regex otherText = new Regex(@"\G(?:\s+|\w+|.)", RegexOptions.Singleline);
        private readonly List<Tuple<Regex, string, LexicalState, LexicalState>> patterns = new List<Tuple<Regex, string, LexicalState, LexicalState>>();

        public LexicalState(string key, SyntaxLanguage language)
        {
            Key = key;
            Language = language;
        }

        public string Key { get; private set; }
        public SyntaxLanguage Language { get; private set; }

        public void AddPattern(string pattern, string tokenKey, LexicalState tokenState, LexicalState nextState)
        {
            patterns.Add(Tuple.Create(new Regex(@"\G(?:" + pattern + ")", RegexOptions.IgnoreCase), tokenKey, tokenState, nextState));
        }

        internal LexicalState Lex(string text, int offset, out Token token)
        {
            foreach (Tuple<Regex, string, LexicalState, LexicalState> pattern in patterns)
            {
                Match match = pattern.Item1.Match(text, offset);
                if (match.Success)
                {
                    token = new Token(pattern.Item2, pattern.Item3, offset, offset + match.Length, false);
                    return pattern.Item4;
                }
            }
            token = new Token(Key, this, offset, offset + otherText.Match(text, offset).Length, char.IsWhiteSpace(text, offset));
            return this;
        }
    }

    public class Token
    {
        internal Token(string key, LexicalState lexicalState, int startOffset, int endOffset, bool isWhitespace)
        {
            Key = key;
            LexicalState = lexicalState;
            StartOffset = startOffset;
            EndOffset = endOffset;
            IsWhitespace = isWhitespace;
        }

        public string Key { get; private set; }
        public LexicalState LexicalState { get; private set; }
        public SyntaxLanguage Language { get { return LexicalState.Language; } }
        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public bool IsWhitespace { get; private set; }

        /// <summary>
        /// The plain lexer gives no token a hint: hints serve automatic outlining, which it does not do.
        /// </summary>
        public bool HasFlag(LexicalParseFlags flag) { return false; }
    }

    /// <summary>
    /// Walks a document's tokens; past either end it reads an end-of-document token.
    /// </summary>
    public class TokenStream
    {
        public TokenStream(Document document, int position)
        {
            Document = document;
            Position = position;
        }

        public Document Document { get; private set; }
        public int Position { get; set; }
        public bool IsPastEnd { get { return Position >= Document.Tokens.Count; } }

        public Token Peek()
        {
            if (Position >= 0 && !IsPastEnd)
                return Document.Tokens[Position];
            return new Token(null, Document.Language.DefaultState, Document.Text.Length, Document.Text.Length, false);
        }

        public Token Read()
        {
            Token token = Peek();
            Position++;
            return token;
        }

        public Token ReadReverse()
        {
            Position--;
            return Peek();
        }
    }

    public class TextStream : TokenStream
    {
        public TextStream(Document document, int position) : base(document, position) { }

        public Token CurrentToken { get { return Peek(); } }

        public void GoToNextToken() { Read(); }
    }

    public class DocumentLine
    {
        public DocumentLine(int startOffset) { StartOffset = startOffset; }

        public int StartOffset { get; private set; }
    }

    public class Position
    {
        public Position(int line) { Line = line; }

        public int Line { get; private set; }
    }

    public class OutliningNodeParseData
    {
        public OutliningNodeParseData(string key) { Key = key; }

        public string Key { get; private set; }
    }

    public class OutliningNode
    {
        public OutliningNode(string key, int startOffset, int endOffset)
        {
            ParseData = new OutliningNodeParseData(key);
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public OutliningNodeParseData ParseData { get; private set; }
        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public string CollapsedText { get; set; }
    }

    public class Document
    {
        private string text = string.Empty;

        public SyntaxLanguage Language { get; set; }
        public List<DocumentLine> Lines { get; } = new List<DocumentLine>();
        public List<Token> Tokens { get; } = new List<Token>();
        public List<OutliningNode> OutliningNodes { get; } = new List<OutliningNode>();

        /// <summary>
        /// Setting the text lexes and parses it with the document's language.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                Parse();
            }
        }

        public Position OffsetToPosition(int offset)
        {
            return new Position(Lines.FindLastIndex(line => line.StartOffset <= offset));
        }

        public TextStream GetTextStream(int offset)
        {
            int position = Tokens.FindIndex(token => token.EndOffset > offset);
            return new TextStream(this, position < 0 ? Tokens.Count : position);
        }

        private void Parse()
        {
            Lines.Clear();
            Tokens.Clear();
            OutliningNodes.Clear();
            Lines.Add(new DocumentLine(0));
            for (int offset = 0; offset < text.Length; offset++)
            {
                if (text[offset] == '\n')
                    Lines.Add(new DocumentLine(offset + 1));
            }
            if (Language == null)
                return;

            LexicalState state = Language.DefaultState;
            for (int offset = 0; offset < text.Length; )
            {
                Token token;
                state = state.Lex(text, offset, out token);
                Tokens.Add(token);
                offset = token.EndOffset;
            }

            // Pairs each StartNode with the next EndNode of the same outlining key, innermost first.
            SemanticDefaultParser parser = Language.SemanticParser;
            // This stub passes an empty DocumentModification, made anew on each parse. The
            // library's modification describes the edit that was made.
            DocumentModification modification = new DocumentModification();
            Dictionary<string, Stack<int>> starts = new Dictionary<string, Stack<int>>();
            parser.PreParse(this, modification, Language);
            for (int position = 0; position < Tokens.Count; position++)
            {
                string key = null;
                OutliningNodeAction action = OutliningNodeAction.None;
                parser.GetTokenOutliningAction(new TokenStream(this, position), ref key, ref action);
                if (action != OutliningNodeAction.None && !starts.ContainsKey(key))
                    starts[key] = new Stack<int>();
                if (action == OutliningNodeAction.StartNode)
                    starts[key].Push(Tokens[position].StartOffset);
                else if (action == OutliningNodeAction.EndNode && starts[key].Count > 0)
                    OutliningNodes.Add(new OutliningNode(key, starts[key].Pop(), Tokens[position].EndOffset));
            }
            foreach (OutliningNode node in OutliningNodes)
            {
                parser.SetOutliningNodeCollapsedText(node);
            }
            parser.PostParse(this, modification, Language);
        }
    }

    /// <summary>
    /// Shows its document's text; the text typed or set here is the document's.
    /// </summary>
    public class SyntaxEditor : TextBox
    {
        /// <summary>
        /// This stub's editor is a plain multi-line TextBox that shows no colours or outlining. The
        /// library's SyntaxEditor highlights tokens and draws collapsible outlining nodes.
        /// </summary>
        public SyntaxEditor()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = false;
        }

        public Document Document { get; } = new Document();

        protected override void OnTextChanged(EventArgs e)
        {
            Document.Text = Text;
            base.OnTextChanged(e);
        }
    }
}
