namespace Quabetro.Downloader
{
    /// <summary>
    /// One line of an order shipment, as the orders service lists it.
    /// </summary>
    internal class AdebsOrderInfo
    {
        private readonly int _orderNumber;
        private readonly int _shipmentNumber;
        private readonly int _lineNumber;

        protected AdebsOrderInfo(int orderNumber, int shipmentNumber, int lineNumber)
        {
            _orderNumber = orderNumber;
            _shipmentNumber = shipmentNumber;
            _lineNumber = lineNumber;
        }

        public int OrderNumber
        {
            get { return _orderNumber; }
        }

        public int ShipmentNumber
        {
            get { return _shipmentNumber; }
        }

        public int LineNumber
        {
            get { return _lineNumber; }
        }

        /// <summary>Order and line number: the key the SCR file gives each of its films too.</summary>
        public string UniqueId
        {
            get { return _orderNumber + "-" + _lineNumber; }
        }
    }
}
