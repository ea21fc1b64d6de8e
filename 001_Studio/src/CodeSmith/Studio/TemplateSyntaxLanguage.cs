/*
 * Builds the template language's lexer: a code and a target child language, a
 * TemplateSemanticParser over their two parsers, and nine lexical states. Lexing starts in the
 * text state, which is the only state with openers. Each opener moves the lexer into a construct's
 * state, and each closer moves it back to text, so constructs do not nest.
 */
using ActiproSoftware.SyntaxEditor;

namespace CodeSmith.Studio
{
    /// <summary>
    /// The template language: text of the target language, with template directives, comments,
    /// code blocks, expressions and script blocks whose code belongs to the template-code language.
    /// Its keys and tags are the ones that TemplateSemanticParser compares.
    /// </summary>
    public class TemplateSyntaxLanguage : SyntaxLanguage
    {
        public TemplateSyntaxLanguage() : base(null)
        {
            SyntaxLanguage code = new SyntaxLanguage(StringDecoder.a("\u000E?7*6;.?\u0016;4=/;=?"));
            SyntaxLanguage target = new SyntaxLanguage(StringDecoder.a("\u000E;(=?.\u0016;4=/;=?"));
            SemanticParser = new TemplateSemanticParser(code.SemanticParser, target.SemanticParser, true);

            LexicalState text = new LexicalState(StringDecoder.a("\u000E;(=?.\u0016;4=/;=?"), target);
            LexicalState directive = new LexicalState(StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\t.;.?"), this);
            LexicalState comment = new LexicalState(StringDecoder.a("\u000E?7*6;.?\u0019577?4."), this);
            LexicalState expression = new LexicalState(StringDecoder.a("\u000E?7*6;.?\u001F\"*(?))354\t.;.?"), code);
            LexicalState codeBlock = new LexicalState(StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\t.;.?"), this);
            LexicalState codeBlockCode = new LexicalState(StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591"), code);
            LexicalState scriptStartTag = new LexicalState(StringDecoder.a("\u000E?7*6;.?\t9(3*.\t.;(.\u000E;=\t.;.?"), this);
            LexicalState script = new LexicalState(StringDecoder.a("\u000E?7*6;.?\t9(3*."), code);
            LexicalState scriptEndTag = new LexicalState(StringDecoder.a("\u000E?7*6;.?\t9(3*.\u001F4>\u000E;=\t.;.?"), this);
            DefaultState = text;

            // Patterns are tried in the order they were added. So <%--, <%@ and <%= must come
            // before the bare <%, which would otherwise match their first two characters and start
            // a code block.
            text.AddPattern("<%--", StringDecoder.a("\u000E?7*6;.?\u0019577?4.\t.;(.\u000E51?4"), comment, comment);
            text.AddPattern("<%@", StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\t.;(.\u000E51?4"), directive, directive);
            // The opener, body and closer of an expression all lie in the expression state, so all
            // three are code-language tokens carrying that state's key.
            text.AddPattern("<%=", StringDecoder.a("\u000E?7*6;.?\u001F\"*(?))354\t.;.?"), expression, expression);
            // The opener belongs to the codeBlock state of the template language, but the lexer
            // then moves to codeBlockCode, so the body is lexed as the code language.
            text.AddPattern("<%", StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\t.;(.\u000E51?4"), codeBlock, codeBlockCode);
            text.AddPattern(@"<script\s+runat=""template""\s*>", StringDecoder.a("\u000E?7*6;.?\t9(3*.\t.;(.\u000E;=\t.;(.\u000E51?4"), scriptStartTag, script);
            // Only --%> closes a comment; a bare %> inside one does not.
            comment.AddPattern("--%>", StringDecoder.a("\u000E?7*6;.?\u0019577?4.\u001F4>\u000E51?4"), comment, text);
            directive.AddPattern("%>", StringDecoder.a("\u000E?7*6;.?\u001E3(?9.3,?\u001F4>\u000E51?4"), directive, text);
            expression.AddPattern("%>", StringDecoder.a("\u000E?7*6;.?\u001F\"*(?))354\t.;.?"), expression, text);
            // The closer is also given to codeBlock, so both delimiters of a code block are
            // template-language tokens.
            codeBlockCode.AddPattern("%>", StringDecoder.a("\u000E?7*6;.?\u00195>?\u00186591\u001F4>\u000E51?4"), codeBlock, text);
            script.AddPattern(@"</script\s*>", StringDecoder.a("\u000E?7*6;.?\t9(3*.\u001F4>\u000E;=\u001F4>\u000E51?4"), scriptEndTag, text);
        }
    }
}
