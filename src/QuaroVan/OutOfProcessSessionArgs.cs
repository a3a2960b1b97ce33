namespace PriviDorHost
{
    public class OutOfProcessSessionArgs
    {
        public string TaskBufferName { get; set; }
        public uint TaskBufferSize { get; set; }
        public string ManagedToNativeTaskBufferName { get; set; }
        public uint ManagedToNativeTaskBufferSize { get; set; }
        public string HostCreatedEventName { get; set; }
        public uint InteropVersion { get; set; }
    }
}
