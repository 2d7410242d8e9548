// Stand-in for the maker's WPF application framework (GALDALOR.BRIX.Explorer.IMessageBox and the
// MessageBox service in GALDALOR.BRIX.Explorer.MessageBox): the message-box service a window hands
// to its view model. The code passes it on but calls none of its members, so it has none.
namespace GALDALOR.BRIX.Explorer
{
    public interface IMessageBox
    {
    }
}

namespace GALDALOR.BRIX.Explorer.MessageBox
{
    public class MessageBox : IMessageBox
    {
    }
}
