/*
 * Builds the WPF flow documents that the help window shows for PowerShell help objects. Prop reads
 * a named property from a PSObject or a dictionary, Items turns a value that may be one object or
 * an array into a sequence, and TextOf joins the trimmed texts of a property's paragraphs.
 * GetDocument walks a topic's syntax, parameters, description and related links through these
 * helpers, and adds each section's heading only when that section has content. GetNotFoundDocument
 * builds the page for a name that has no topic, listing the index topics that NotFoundTopics
 * picks. Links keep the topic name in Tag, and get a NavigateUri only when their address parses as
 * an absolute URI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Windows;
using System.Windows.Documents;
using Assets;

// ReSharper disable once CheckNamespace
namespace PowerShellSE{
    static partial class Documents{
        /// A property of a help object (PSObject or hashtable), or null.
        internal static object Prop(object o,string name){
            // PSObject is tried first. A property the object lacks gives null rather than an
            // exception.
            PSObject ps=o as PSObject;
            if(ps!=null){
                PSPropertyInfo p=ps.Properties[name];
                return p==null?null:p.Value;
            }
            // Dictionaries answer only for keys they contain. Any other object, and null, gives
            // null, so Prop(Prop(x,"a"),"b") never throws on a missing level.
            IDictionary d=o as IDictionary;
            return d!=null&&d.Contains(name)?d[name]:null;
        }
        /// The items of a value that may be a single object or an array.
        internal static IEnumerable<object> Items(object o){
            if(o==null){
                return Enumerable.Empty<object>();
            }
            // A PSObject is unwrapped so that an array it wraps is enumerated. Strings and
            // dictionaries are enumerable too, but each is kept as one item: otherwise a string
            // would split into characters and a hashtable into entries. The single item returned
            // is the original o, still wrapped.
            object baseObject=o is PSObject?((PSObject)o).BaseObject:o;
            return baseObject is IEnumerable&&!(baseObject is string)&&!(baseObject is IDictionary)?((IEnumerable)baseObject).Cast<object>():new[]{o};
        }
        /// The text of a help property: plain text, or the lines of its "Text" paragraphs.
        internal static string TextOf(object o,string name){
            object value=o==null?null:Prop(o,name);
            // Each item gives its Text property when it has one, else itself. Each result passes
            // through TrimText, empty results are dropped, and the rest are joined by newlines.
            // Example: paragraphs whose Text is "A" and "" give "A". A null o gives an empty
            // string.
            return string.Join(Environment.NewLine,Items(value).Select(x=>Convert.ToString(Prop(x,"Text")??x)).Select(new TrimText().Invoke).Where(x=>x.Length>0));
        }
        /// The topics listed by the "not found" page: for "Verb-Noun" those whose name contains the noun, else those containing the text.
        internal static IEnumerable<HelpInfo> NotFoundTopics(string request,IEnumerable<HelpInfo> index){
            // The request is split at the first hyphen only, so "Get-Child-Item" gives "Get" and
            // "Child-Item". A request without a hyphen becomes {"", request}, so PartMatch always
            // gets two parts. The matches are sorted by name, ignoring case.
            string[] parts=request.Split(new[]{'-'},2);
            return index.Where(new PartMatch(parts.Length>1?parts:new[]{string.Empty,request}).Invoke).OrderBy(h=>h.Name,StringComparer.OrdinalIgnoreCase);
        }
        static FlowDocument NewDocument(){
            // Every page takes its font size from the settings. Headings and titles are sized
            // relative to it.
            return new FlowDocument{FontSize=Settings.GetProperty<double>(Settings.Property.DocumentFontSize),PagePadding=new Thickness(16)};
        }
        static Paragraph Heading(string text){
            // Two points above the page font, with space above the heading and a little below it.
            return new Paragraph(new Bold(new Run(text))){FontSize=Settings.GetProperty<double>(Settings.Property.DocumentFontSize)+2,Margin=new Thickness(0,12,0,4)};
        }
        static Paragraph Text(string text){
            // Indented 16 so that body text sits under its heading.
            return new Paragraph(new Run(text)){Margin=new Thickness(16,0,0,6)};
        }
        /// A link to another topic (Tag: its name; the help window opens it on LinkClick) or to a web page (NavigateUri).
        static Hyperlink Link(string text,string uri){
            // Tag is set even when a web address is present. TryCreate fails for null, empty or
            // relative addresses, and then the link has no NavigateUri.
            Hyperlink link=new Hyperlink(new Run(text)){Tag=text};
            Uri target;
            if(Uri.TryCreate(uri,UriKind.Absolute,out target)){
                link.NavigateUri=target;
            }
            return link;
        }
        static string Syntax(object syntaxItem){
            // Builds one usage line: the command name, then each parameter as " -Name <value>". A
            // parameter whose required is "true" (in any case) stays bare. Any other parameter is
            // bracketed: Substring(1) drops the leading space, and the bracket adds it back
            // outside. Example: Path, value string, not required gives " [-Path <string>]".
            return Convert.ToString(Prop(syntaxItem,"name"))+string.Concat(Items(Prop(syntaxItem,"parameter")).Select(p=>{
                object value=Prop(p,"parameterValue");
                string text=" -"+Prop(p,"name")+(value==null?string.Empty:" <"+value+">");
                return string.Equals(Convert.ToString(Prop(p,"required")),"true",StringComparison.OrdinalIgnoreCase)?text:" ["+text.Substring(1)+"]";
            }));
        }
        /// The help page of a topic: name, synopsis, syntax, parameters (with required, position, default, pipeline and wildcard), description and related links.
        internal static FlowDocument GetDocument(HelpInfo info){
            FlowDocument doc=NewDocument();
            PSObject item=info.Item;
            // The title is six points larger than the body text.
            doc.Blocks.Add(new Paragraph(new Bold(new Run(info.Name))){FontSize=doc.FontSize+6});
            doc.Blocks.Add(Text(new TrimText().Invoke(info.Synopsis??string.Empty)));
            // Prop returns null at any missing level and Items(null) is empty, so a topic without
            // syntax skips the section.
            IEnumerable<object> syntax=Items(Prop(Prop(item,"syntax"),"syntaxItem"));
            if(syntax.Any()){
                doc.Blocks.Add(Heading(HelpResources.SyntaxText));
                foreach(object s in syntax){
                    doc.Blocks.Add(Text(Syntax(s)));
                }
            }
            IEnumerable<object> parameters=Items(Prop(Prop(item,"parameters"),"parameter"));
            // The section appears if either the help object or info.Params has parameters. The
            // help object's entries take precedence, and Params is used only when those are empty.
            if(parameters.Any()||(info.Params!=null&&info.Params.Count>0)){
                doc.Blocks.Add(Heading(HelpResources.ParametersText));
                if(parameters.Any()){
                    foreach(object p in parameters){
                        doc.Blocks.Add(new Paragraph(new Bold(new Run("-"+Prop(p,"name")))){Margin=new Thickness(16,6,0,2)});
                        doc.Blocks.Add(Text(TextOf(p,"description")));
                        // Five labelled lines, one per property. A missing property prints the
                        // label and a trailing space only.
                        doc.Blocks.Add(Text(string.Join(Environment.NewLine,new[]{
                            HelpResources.ParameterRequiredText+" "+Prop(p,"required"),
                            HelpResources.ParameterPositionText+" "+Prop(p,"position"),
                            HelpResources.ParameterDefaultValueText+" "+Prop(p,"defaultValue"),
                            HelpResources.AcceptsPipelineInputText+" "+Prop(p,"pipelineInput"),
                            HelpResources.AcceptsWildCardCharactersText+" "+Prop(p,"globbing")})));
                    }
                }else{
                    foreach(HelpParam p in info.Params.Values){
                        doc.Blocks.Add(new Paragraph(new Bold(new Run("-"+p.Name))){Margin=new Thickness(16,6,0,2)});
                        doc.Blocks.Add(Text(p.Description));
                    }
                }
            }
            // The heading is a fixed English text, unlike the other headings, which come from
            // HelpResources.
            string description=TextOf(item,"description");
            if(description.Length>0){
                doc.Blocks.Add(Heading("Description"));
                doc.Blocks.Add(Text(description));
            }
            IEnumerable<object> links=Items(Prop(Prop(item,"relatedLinks"),"navigationLink"));
            if(links.Any()){
                doc.Blocks.Add(Heading(HelpResources.RelatedLinksText));
                foreach(object link in links){
                    // Convert.ToString(null) is an empty string, so a link without linkText shows
                    // its address as its text.
                    string text=Convert.ToString(Prop(link,"linkText")),uri=Convert.ToString(Prop(link,"uri"));
                    doc.Blocks.Add(new Paragraph(Link(text.Length>0?text:uri,uri)){Margin=new Thickness(16,0,0,2)});
                }
            }
            return doc;
        }
        /// The page for a name without a topic: says so and links the topics of NotFoundTopics.
        internal static FlowDocument GetNotFoundDocument(string request){
            FlowDocument doc=NewDocument();
            doc.Blocks.Add(new Paragraph(new Bold(new Run(string.Format("No help topic was found for '{0}'.",request)))));
            // ToList runs the filter and sort once, for both the count and the loop.
            List<HelpInfo> topics=NotFoundTopics(request,Provider.Posh.AllHelpIndex.Values).ToList();
            if(topics.Count>0){
                doc.Blocks.Add(Heading("Related topics"));
                foreach(HelpInfo h in topics){
                    // No address is passed, so each link is a topic link with only its Tag.
                    doc.Blocks.Add(new Paragraph(Link(h.Name,null)){Margin=new Thickness(16,0,0,2)});
                }
            }
            return doc;
        }
    }
}
