/*
 * One button of the share bar: the name the user sees, the icon key and the share target it uses.
 * Saved as <TargetButton Name IconKey> around the target's ShareTarget element; CommunicationManager
 * reads it back.
 */
using System.Xml;
using System.Xml.XPath;

namespace ObsaDex.Jing.Engine
{
	public class TargetButtonImpl
	{
		private string _buttonName;
		private string _iconKey;
		private IShareTarget _shareTarget;

		public TargetButtonImpl()
		{
		}

		public TargetButtonImpl(string buttonName, string iconKey, IShareTarget shareTarget)
		{
			_buttonName = buttonName;
			_iconKey = iconKey;
			_shareTarget = shareTarget;
		}

		public string ButtonName
		{
			get { return _buttonName; }
			set { _buttonName = value; }
		}

		public string IconKey
		{
			get { return _iconKey; }
			set { _iconKey = value; }
		}

		public IShareTarget ShareTarget
		{
			get { return _shareTarget; }
			set { _shareTarget = value; }
		}

		public void SaveSettings(XmlWriter writer)
		{
			writer.WriteStartElement("TargetButton");
			writer.WriteAttributeString("Name", _buttonName);
			writer.WriteAttributeString("IconKey", _iconKey);
			_shareTarget.Save(writer);
			writer.WriteEndElement();
		}

		public TargetButtonImpl Clone()
		{
			return new TargetButtonImpl(_buttonName, _iconKey, _shareTarget == null ? null : _shareTarget.Clone());
		}

		public override bool Equals(object obj)
		{
			TargetButtonImpl other = obj as TargetButtonImpl;
			return other != null && other.GetType() == GetType() && other._buttonName == _buttonName && Equals(other._shareTarget, _shareTarget);
		}

		public override int GetHashCode()
		{
			return _buttonName == null ? 0 : _buttonName.GetHashCode();
		}
	}
}
