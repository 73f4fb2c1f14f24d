/*
 * Wraps the outlet, register and denomination endpoints of the server API as async calls. Each
 * call posts its input and returns the server's reply wrapped in a ResponseModel or
 * ListResponseModel typed to the expected DTO. Every method creates its own
 * GenericRestfulCrudHttpClient in a using block and awaits the post inside it, so the client is
 * disposed only after the response has arrived. The class holds no state between calls.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Servicies;

namespace GarmeNo.Services
{
    public class OutletServices
    {
        /// <summary>
        /// Sends a null body and reads the whole outlet list as a ListResponseModel; nothing is
        /// filtered or paged on this side.
        /// </summary>
        public async Task<ListResponseModel<OutletListDto>> GetAll()
        {
            using (var client = new GenericRestfulCrudHttpClient<ListResponseModel<OutletListDto>>())
            {
                return await client.PostAsync("/api/services/app/outlet/GetAll", null, "");
            }
        }
        /// <summary>
        /// Returns a single-item ResponseModel rather than a list; the server picks the outlet from
        /// the posted FullAuditedPassiveEntityDto.
        /// </summary>
        public async Task<ResponseModel<OutletListDto>> GetDetailById(FullAuditedPassiveEntityDto input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<OutletListDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<OutletListDto>>())
            {
                return await client.PostAsync("/api/services/app/outlet/GetDetail", input, "");
            }
        }

        /// <summary>
        /// The result is the RegisterDto the server sends back, so callers read the opened register
        /// from the reply rather than from the OpenRegisterInput they sent.
        /// </summary>
        public async Task<ResponseModel<RegisterDto>> OpenRegister(OpenRegisterInput input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>>())
            {
                return await client.PostAsync("/api/services/app/register/OpenRegister", input, "");
            }
        }
        public async Task<ResponseModel<RegisterDto>> GetRegisterById(RquestModelForGetById input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>>())
            {
                return await client.PostAsync("/api/services/app/register/Get", input, "");
            }
        }
        /// <summary>
        /// Posts the whole RegisterDto, not just an id, so every field the caller has set on it
        /// goes to the CloseRegister endpoint.
        /// </summary>
        public async Task<ResponseModel<RegisterDto>> CloseRegister(RegisterDto input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>>())
            {
                return await client.PostAsync("/api/services/app/register/CloseRegister", input, "");
            }
        }
        public async Task<ResponseModel<RegisterclosureDto>> GetRegisterclosure(int RegisterId)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<RegisterclosureDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<RegisterclosureDto>>())
            {
                // The bare RegisterId is passed as the post body itself, not wrapped in an object
                // with a named property.
                return await client.PostAsync("/api/services/app/register/GetRegisterClosure", RegisterId, "");
            }
        }

        public async Task<ResponseModel<RegisterCashInOutDto>> CreateOrUpdateRegisterCashInOut(RegisterCashInOutDto input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<RegisterCashInOutDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<RegisterCashInOutDto>>())
            {
                return await client.PostAsync("/api/services/app/register/CreateOrUpdateRegisterCashInOut", input, "");
            }
        }
        /// <summary>
        /// Posts the whole tally collection in one request; the reply is typed as a RegisterDto,
        /// not as denominations.
        /// </summary>
        public async Task<ResponseModel<RegisterDto>> CreateOrUpdateRegisterClosureDenomination(ObservableCollection<RegisterClosureTallyDenominationDto> input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<RegisterDto>>())
            {
                return await client.PostAsync("/api/services/app/register/CreateOrUpdateRegisterClosureDenomination", input, "");
            }
        }
        public async Task<ListResponseModel<DenominationDto>> GetAllDenomination()
        {
            using (GenericRestfulCrudHttpClient<ListResponseModel<DenominationDto>> client = new GenericRestfulCrudHttpClient<ListResponseModel<DenominationDto>>())
            {
                // Like GetAll for outlets, this posts a null body and lists every denomination the
                // server returns.
                return await client.PostAsync("/api/services/app/denomination/GetAll", null, "");
            }
        }
        public async Task<ResponseModel<DenominationDto>> CreateOrUpdateDenomination(DenominationDto input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<DenominationDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<DenominationDto>>())
            {
                return await client.PostAsync("/api/services/app/denomination/CreateOrUpdate", input, "");
            }
        }
        /// <summary>
        /// Deletion also goes through PostAsync with the full DenominationDto as the body; the
        /// reply is a DenominationDto wrapper.
        /// </summary>
        public async Task<ResponseModel<DenominationDto>> DeleteDenomination(DenominationDto input)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<DenominationDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<DenominationDto>>())
            {
                return await client.PostAsync("/api/services/app/denomination/Delete", input, "");
            }
        }

    }
}
