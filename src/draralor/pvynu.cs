namespace draralor
{
    /// <summary>
    /// eobju (a poll) takes microseconds while Timeout is a plain int with no unit stated here; convert
    /// before passing one to the other.
    /// </summary>
    interface pvynu
    {
        int Timeout
        {
            get;
            set;
        }

        bool eobju(int microseconds);

        int Receive(byte[] buffer, int offset, int count);

        int Send(byte[] buffer, int offset, int count);

        void Close();
    }
}
