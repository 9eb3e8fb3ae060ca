/*
 * Issues increasing integer IDs from a counter serialized as MId, so a restored generator resumes
 * after the last ID it gave out.
 */
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    [DataContract(Namespace = "")]
    public class IDGenerator
    {
        [DataMember(Name = "MId")]
        public int _maxID;
        public IDGenerator()
        {
            _maxID = 0;
        }
        public int GenerateNewID()
        {
            if (_maxID < int.MaxValue)
            {
                _maxID += 1;
                return _maxID;
            }
            else
            {
                // Once the counter reaches int.MaxValue, 0 is returned; a fresh generator never
                // returns 0, since its first ID is 1.
                MessageBox.Show("ID Can`t Genereate!");
                return 0;
            }
        }
    }
}
