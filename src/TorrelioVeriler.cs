namespace CyteTor
{
    /// <summary>
    /// Holds one guest record from the TORRELIO system as strings, including identity, room and
    /// check-in/check-out fields.
    /// </summary>
    public  class TorrelioVeriler
    {
        public string mikrotikSifreleme { get; set; }
        public string unique { get; set; }
        public string identityNumber { get; set; }
        public string firstName { get; set; }

        public string lastName { get; set; }
        public string birthDate { get; set; }
        public string roomID { get; set; }
        public string roomName { get; set; }
        public string checkin { get; set; }
        public string checkout { get; set; }
        public string years { get; set; }
    }
}
