/*
 * Contract for the record and machine counts, the client-machine registry and stored settings:
 * machines are added, listed and deleted by hardware ID or all at once, and client and server
 * configurations are saved and loaded.
 */
using System.Collections.Generic;
using AlmeRa;

namespace Valronor.Zenrilin.DAL.Abstract
{
    public interface IZenrilinOperationInfoRepository
    {
        int GetTotalNumberOfRecords();

        int GetTotalNumberOfClientMachines();

        bool CheckIfHardwareIDExists(string hardwareID);

        bool AddClientMachine(ClientMachine machine);

        List<ClientMachine> GetAllClientMachines();

        bool DeleteMachine(string hardwareID);

        bool DeleteAllMachines();

        bool SetConfiguration(ClientConfiguration config);

        ClientConfiguration LoadConfiguration();

        bool SetZenrilinConfiguration(ServerConfiguration config);

        ServerConfiguration LoadZenrilinConfiguration();
    }
}
