/*
 * Parses tutorial guides: each "guide" element under the root becomes a Guide with trigger flag
 * requirements and steps in document order. Each step gets speech lines via
 * TutorialMapper.getSpeechLines, a confirm flag, flag requirements, arrows and highlights, all
 * read from child attributes. A null document or root gives an empty list.
 */
using System.Xml;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class GuideMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> guides = new List<XmlObject>();
            if (doc == null || doc.DocumentElement == null) { return guides; }
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("guide"))
            {
                Guide guide = Map(node as XmlElement) as Guide;
                guides.Add(guide);
            }
            return guides;
        }

        public XmlObject Map(XmlElement element)
        {
            Guide guide = new Guide();
            guide.ID = element.NodeToInt("id");
            guide.Name = element.NodeToString("name");

            // guide trigger criteria
            guide.Triggers = new List<TutorialFlaqReq>();
            // Triggers come only from flagreq nodes inside the single "trigger" child.
            XmlNode triggerNode = element.SelectSingleNode("trigger");
            foreach (XmlNode node in triggerNode.SelectAllNodes("flagreq"))
            {
                TutorialFlaqReq trigger = new TutorialFlaqReq
                {
                    ID = node.OwnAttributeToString("id"),
                    Key = node.OwnAttributeToString("key"),
                    Value = node.OwnAttributeToString("value"),
                    Popup = node.OwnAttributeToString("popup")
                };

                guide.Triggers.Add(trigger);
            }

            guide.Steps = new List<TutorialStep>();
            // A step's ID comes from its step_id node, not its position in the list.
            foreach (XmlElement node in element.SelectAllNodes("step"))
            {
                TutorialStep step = new TutorialStep();
                step.ID = node.NodeToInt("step_id");
                step.Messages = TutorialMapper.getSpeechLines(node, "message");
                step.MessageConfirmRequired = node.NodeToBool("confirm");

                step.Requirements = new List<TutorialFlaqReq>();
                // Step requirements use the same four attributes as guide triggers.
                foreach (XmlNode innerNode in node.SelectAllNodes("flagreq"))
                {
                    TutorialFlaqReq trigger = new TutorialFlaqReq
                    {
                        ID = innerNode.OwnAttributeToString("id"),
                        Key = innerNode.OwnAttributeToString("key"),
                        Value = innerNode.OwnAttributeToString("value"),
                        Popup = innerNode.OwnAttributeToString("popup")
                    };

                    step.Requirements.Add(trigger);
                }

                step.Arrows = new List<TutorialArrow>();
                // Each arrow links its own id to the id of the element it points at.
                foreach (XmlNode innerNode in node.SelectAllNodes("arrow"))
                {
                    TutorialArrow arrow = new TutorialArrow
                    {
                        ID = innerNode.OwnAttributeToString("id"),
                        TargetID = innerNode.OwnAttributeToString("target_id"),
                    };

                    step.Arrows.Add(arrow);
                }

                step.Highlights = new List<TutorialHighlight>();
                // Highlights carry only an id.
                foreach (XmlNode innerNode in node.SelectAllNodes("highlight"))
                {
                    TutorialHighlight highlight = new TutorialHighlight
                    {
                        ID = innerNode.OwnAttributeToString("id"),
                    };

                    step.Highlights.Add(highlight);
                }

                guide.Steps.Add(step);
            }
            return guide;
        }
    }
}
